/*
 * Animates a UI Image while it is enabled: a coroutine rocks it back and forth about its z axis
 * and steps its sprite through AnimationSprites. Enabling resets the rotation and starts the
 * coroutine by name, and disabling stops it by the same name.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ImageRotator : MonoBehaviour
{
    Image image;
    public Sprite[] AnimationSprites;
    Quaternion startRotation;
    float dx;
    RectTransform imageRect;
    YieldInstruction yi;
    float minDx = 130f;
    float maxDx = 160f;

    private void Awake()
    {
        image = GetComponent<Image>();
        imageRect = image.rectTransform;
        startRotation = imageRect.localRotation;
    }

    private void OnEnable()
    {
        imageRect.localRotation = startRotation;
        StartCoroutine("Animate");
    }

    private void OnDisable()
    {
        StopCoroutine("Animate");
    }

    [Obfuscator.Attribute.DoNotRename]
    IEnumerator Animate()
    {
        // dx tracks the z angle, starting from the world rotation. Each tick turns the image by
        // speed degrees, and the direction flips when dx leaves the 130 to 160 range. The wait is
        // built once from the frame time at the start.
        dx = imageRect.rotation.eulerAngles.z;
        float t = 0f;
        float speed = 2.5f;
        yi = new WaitForSeconds(Time.deltaTime);
        int counter = 0;
        while (true)
        {
            yield return yi;
            imageRect.Rotate(0f, 0f, speed);
            dx += speed;
            if (dx > maxDx || dx < minDx)
            {
                speed = -speed;
            }

            //animated icon
            t += Time.deltaTime;
            // Every 0.2 seconds the next sprite is shown, wrapping back to index 0; the first swap
            // shows index 1.
            if(t>= 0.2f)
            {
                counter++;
                if (counter >= AnimationSprites.Length)
                {
                    counter = 0;
                }
                image.sprite = AnimationSprites[counter];
                t = 0f;
            }
        }
    }
}
