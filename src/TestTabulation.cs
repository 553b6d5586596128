/*
 * On each enable, shows a random 1 to 3 of TabElements, labels those with a Text with "+" and a
 * random number, and spreads them across Container.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestTabulation : MonoBehaviour
{
    public RectTransform Container;

    public RectTransform[] TabElements;

    private void Awake()
    {

    }

    private void OnEnable()
    {
        SetTabulation(Random.Range(1, 4));
    }

    private void SetTabulation(int nums)
    {
        if(nums > TabElements.Length)
        {
            nums = TabElements.Length;
        }

        for (int i = 0; i < TabElements.Length; i++)
        {
            TabElements[i].gameObject.SetActive(i < nums);
        }

        float widthButton = Container.rect.width * 1.1f;

        // For example, with a Container width of 200, widthButton is 220; with 3 tabs the step is
        // 55 and the start is -20, so tab 0 sits at 35 plus a third of its own width.
        float step = widthButton / (nums + 1);

        float position = Container.rect.width - widthButton;

        for (int i = 0; i < nums; i++)
        {
            if(TabElements[i].GetComponent<Text>() != null)
            {
                TabElements[i].GetComponent<Text>().text = "+" + Random.Range(1, 10000).ToString();
            }

            TabElements[i].anchoredPosition = new Vector2(position + step * (i + 1) + TabElements[i].rect.width / 3.0f, 0);
        }
    }
}
