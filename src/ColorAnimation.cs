/*
 * Makes a UI Image blink between its original color and a set color while the component is
 * enabled. Awake caches the Image and its starting color. OnEnable starts a coroutine that swaps
 * the color every timer seconds, and OnDisable stops it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ColorAnimation : MonoBehaviour
{
    Image currentImage;
    YieldInstruction yi;
    public float timer = 1f;
    public Color color;
    Color clrStart;

    void Awake()
    {
        currentImage = GetComponent<Image>();
        if(currentImage)
            clrStart = currentImage.color;
    }
    void OnEnable()
    {
        if(currentImage)
            StartCoroutine(ChangeColor(timer));
    }
    void OnDisable()
    {
        StopAnimation();
    }

    public void StopAnimation ()
    {
        StopAllCoroutines();
    }

    System.Collections.IEnumerator ChangeColor(float time)
    {
        bool isStartColor = true;
        // A single WaitForSeconds is built per run and reused, so changing timer only takes effect
        // on the next enable.
        yi = new WaitForSeconds(time);

        while (true)
        {
            yield return yi;
            currentImage.color = isStartColor == true ? color : clrStart;
            isStartColor = !isStartColor;
        }
    }
}
