/*
 * Binds a category button: SetCategoryNumber stores the ID and clears all click listeners, then
 * attaches ButtonClick only for IDs of zero or more, so a negative ID leaves the button with no
 * listener.
 */
using IoCPlusPlus;
using UnityEngine;
using UnityEngine.UI;

public class CategoryContainer : MonoBehaviour {

    public Button CategoryButton;
    public GameObject LockObject;
    public Text CategoryNameText;
    public RectTransform selfRect;

    private int categoryID = -1;

    public void SetCategoryNumber(int catID)
    {
        categoryID = catID;
        CategoryButton.onClick.RemoveAllListeners();
        if (categoryID >= 0)
        {
            CategoryButton.onClick.AddListener(ButtonClick);
        }
    }

    void ButtonClick()
    {
    }

}
