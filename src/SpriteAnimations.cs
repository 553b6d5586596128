/*
 * Plays one of several coroutine-driven sprite effects chosen by TA. The effects are cycling
 * sprites on Target, flashing its colour, walking a highlight colour along ListImage, revealing
 * ListImage entries one by one, moving Target around a circle while highlighting images, or
 * pulsing the object's scale. PlayAnim and StopAnim start and stop the coroutine whose name
 * matches TA, and OnEnable and OnDisable call them when PlayOnEnable is set. Delays are
 * WaitForSeconds objects cached in Awake, or redrawn at random each cycle when RandomSpeed is on.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class SpriteAnimations : MonoBehaviour
{
    public SpriteRenderer Target;
    public Sprite[] ListSpriteSwipeImage;         
    public SpriteRenderer[] ListImage;        
    public float SpeedPlayAnim = 3f;      
    
    /// <summary>
    /// Not read by any of the coroutines here.
    /// </summary>
    public float[] PosForUniqueAnim1;     
    
    public TypeAnimation TA;     
    
    public enum TypeAnimation { No, SwipeImage, SwipeImageWithDisable, FlashColor, SequentialEnableImage, SequentialFlashColorSomeImage, UniqueAnim1, ShrinkEnlarge}
    public float SpeedBetweenAnim; 
    public bool RandomSpeed; 
    public float MinSpeedPlayAnim; 
    public float MaxSpeedPlayAnim; 
    public float MinSpeedBetweenAnim; 
    public float MaxSpeedBetweenAnim; 
    public Color BeginColor; 
    public Color EndColor;

    public bool CircleAnim; 
        
    public bool Loop = true; 
    public bool PlayOnEnable = true; 

    private YieldInstruction YI_SpeedPlayAnim; 
    private YieldInstruction YI_SpeedBetweenAnim;     
    /// <summary>
    /// Set by PlayAnim even for types that start no coroutine, such as No or SwipeImageWithDisable.
    /// </summary>
    private bool IsPlaying; 
    private Vector3 startScale;

    public SpriteAnimations(TypeAnimation type = TypeAnimation.No)
    {
        TA = type;
    }

    void Awake() 
    {
        // For SwipeImage without a Target, this falls back to the renderer on this object and
        // removes the component if there is none.
        if(TA == TypeAnimation.SwipeImage && Target == null)
        {
            Target = GetComponent<SpriteRenderer>();
            if (Target == null) Destroy(this);
        }

        // Cached once, so later changes to SpeedPlayAnim or SpeedBetweenAnim have no effect. With
        // RandomSpeed the fields stay null until a coroutine fills them, and UniqueAnim1 never
        // fills them.
        if (!RandomSpeed)
        {
            YI_SpeedPlayAnim = new WaitForSeconds(SpeedPlayAnim);
            YI_SpeedBetweenAnim = new WaitForSeconds(SpeedBetweenAnim);
        }
        startScale = transform.localScale;
    }

    void OnEnable()
    {
        // Must be set before PlayAnim, which returns early while it is false. A running animation
        // is stopped and restarted so it begins fresh.
        realEnabled = true;
        if (PlayOnEnable) 
        {
            if(!IsPlaying)
                PlayAnim();           
            else
            {
                StopAnim();
                PlayAnim();
            }
        }
        realEnabled = true;
    }

    private bool realEnabled = false;
    void OnDisable() 
    {
        if(IsPlaying)
            StopAnim();
        // Cleared so PlayAnim calls made while disabled do nothing.
        realEnabled = false;
    }

    public void PlayAnim()
    {
        if (!realEnabled)
            return;

        // Coroutines are started by name so StopAnim can stop them by the same name.
        if (TA == TypeAnimation.SwipeImage) 
            StartCoroutine("AnimSwipeImage");  
        
        if (TA == TypeAnimation.SequentialEnableImage) 
            StartCoroutine("AnimSequentialEnableImage");

        if (TA == TypeAnimation.FlashColor)
            StartCoroutine("AnimImageFlashColor");

        if (TA == TypeAnimation.SequentialFlashColorSomeImage)
            StartCoroutine("SequentialFlashColorSomeImage");

        if (TA == TypeAnimation.UniqueAnim1)
            StartCoroutine("UniqueAnim1");

        if (TA == TypeAnimation.ShrinkEnlarge)
            StartCoroutine("ShrinkEnlarge");

        IsPlaying = true;
    }

    /// <summary>
    /// Stops only the coroutine that matches the current TA, so TA should not change while playing.
    /// </summary>
    public void StopAnim()
    {
        if (TA == TypeAnimation.SwipeImage)
            StopCoroutine("AnimSwipeImage");

        if (TA == TypeAnimation.SequentialEnableImage)
            StopCoroutine("AnimSequentialEnableImage");
        
        if (TA == TypeAnimation.FlashColor)
            StopCoroutine("AnimImageFlashColor");

        if (TA == TypeAnimation.SequentialFlashColorSomeImage)
            StopCoroutine("SequentialFlashColorSomeImage");
        
        if (TA == TypeAnimation.UniqueAnim1)
            StopCoroutine("UniqueAnim1");

        if (TA == TypeAnimation.ShrinkEnlarge)
        {
            StopCoroutine("ShrinkEnlarge");
            transform.localScale = startScale;
        }

        IsPlaying = false;
    }

    /// <summary>
    /// The factor oscillates between 0.8 and 1.2 on real time, ignoring timeScale. At t = 0.5 s,
    /// PingPong gives 0.3, so the scale is 1.1 × mapScaleFactor × startScale. Loop is checked every
    /// frame, and clearing it restores startScale.
    /// </summary>
    IEnumerator ShrinkEnlarge()
    {
        startScale = transform.localScale;
        while (Loop)
        {
            
            transform.localScale = MonoSingleton<Maps.NewMapController>.I.mapScaleFactor * (0.8f + Mathf.PingPong(Time.realtimeSinceStartup, 0.4f)) * startScale;
            yield return null;
        } 
        transform.localScale = startScale;
    }

    /// <summary>
    /// Shows the first sprite for the between delay, then each following sprite for the play delay.
    /// With 3 sprites that is 0, then 1 and 2. Without Loop it runs once and leaves the last sprite
    /// shown.
    /// </summary>
    IEnumerator AnimSwipeImage()
    {
        do
        {
            if (RandomSpeed)
            {
                YI_SpeedBetweenAnim = new WaitForSeconds(Random.Range(MinSpeedBetweenAnim, MaxSpeedBetweenAnim));
                YI_SpeedPlayAnim = new WaitForSeconds(Random.Range(MinSpeedPlayAnim, MaxSpeedPlayAnim));
            }

            Target.sprite = ListSpriteSwipeImage[0];
            yield return YI_SpeedBetweenAnim;
            for (int i = 1; i < ListSpriteSwipeImage.Length; i++)
            {
                Target.sprite = ListSpriteSwipeImage[i];                
                yield return YI_SpeedPlayAnim;
            }
        } while (Loop); 
    }

    /// <summary>
    /// The highlight walks forward, and when the loop ends i equals Length. Without CircleAnim it
    /// walks back: for 3 images that is 0→1→2→1→0. With CircleAnim the last image is dimmed so the
    /// next cycle restarts at 0.
    /// </summary>
    IEnumerator SequentialFlashColorSomeImage()
    {
        do
        {
            if (RandomSpeed)
            {
                YI_SpeedBetweenAnim = new WaitForSeconds(Random.Range(MinSpeedBetweenAnim, MaxSpeedBetweenAnim));
                YI_SpeedPlayAnim = new WaitForSeconds(Random.Range(MinSpeedPlayAnim, MaxSpeedPlayAnim));
            }

            ListImage[0].color = BeginColor;
            yield return YI_SpeedBetweenAnim;
            int i;
            for (i = 1; i < ListImage.Length; i++)
            {
                ListImage[i - 1].color = EndColor;
                ListImage[i].color = BeginColor;
                yield return YI_SpeedPlayAnim;
            }
            if (!CircleAnim)
            {
                for (i = i - 1; i > 0; i--)
                {
                    ListImage[i].color = EndColor;
                    ListImage[i - 1].color = BeginColor;
                    yield return YI_SpeedPlayAnim;
                }
            }
            else
            {
                ListImage[i - 1].color = EndColor;
            }
        } while (Loop);
    }

    /// <summary>
    /// Moves Target in 5° steps from 135° down to -220° on a circle of radius 44, setting only x
    /// and y. At 135°, 45°, -45° and -135° the highlight moves to the next image and the previous
    /// one (the last one when n is 0) is dimmed. n carries over between turns.
    /// </summary>
    IEnumerator UniqueAnim1()
    {
        var n = 0;
        float radius = 44; 
        
        Transform rt = Target.GetComponent<Transform>();
        Vector3 tmpV3 = rt.localPosition;
        do
        {
            for (int i = 135; i > -225; i -= 5)
            {
                float k = i * Mathf.Deg2Rad;
                tmpV3.x = radius * Mathf.Cos(k);
                tmpV3.y = radius * Mathf.Sin(k);
                if (i % 90 != 0 && i % 45 == 0 && i != 0) 
                {
                    if (n > 0) ListImage[n - 1].color = EndColor;
                    else ListImage[ListImage.Length - 1].color = EndColor;
                    ListImage[n].color = BeginColor;
                    n = (n + 1) % ListImage.Length;
                }
                rt.localPosition = tmpV3;
                yield return YI_SpeedPlayAnim;
            }
        } while (Loop);
    }

    /// <summary>
    /// Alternates BeginColor for the between delay and EndColor for the play delay. It ignores Loop
    /// and ends only through StopAnim or disabling.
    /// </summary>
    IEnumerator AnimImageFlashColor()
    {
        while (true)
        {
            if (RandomSpeed)
            {
                YI_SpeedBetweenAnim = new WaitForSeconds(Random.Range(MinSpeedBetweenAnim, MaxSpeedBetweenAnim));
                YI_SpeedPlayAnim = new WaitForSeconds(Random.Range(MinSpeedPlayAnim, MaxSpeedPlayAnim));
            }

            Target.color = BeginColor;
            yield return YI_SpeedBetweenAnim;
            Target.color = EndColor;
            yield return YI_SpeedPlayAnim;
        }
    }

    /// <summary>
    /// Image 0 is turned on once and never hidden. Each cycle hides the others, waits, then reveals
    /// them one per play delay. Loop is ignored.
    /// </summary>
    IEnumerator AnimSequentialEnableImage()
    {
        ListImage[0].enabled = true;

        while (true)
        {
            if (RandomSpeed)
            {
                YI_SpeedBetweenAnim = new WaitForSeconds(Random.Range(MinSpeedBetweenAnim, MaxSpeedBetweenAnim));
                YI_SpeedPlayAnim = new WaitForSeconds(Random.Range(MinSpeedPlayAnim, MaxSpeedPlayAnim));
            }

            for (int i = 1; i < ListImage.Length; i++)
            {
                ListImage[i].enabled = false;
            }

            yield return YI_SpeedBetweenAnim;

            for (int i = 1; i < ListImage.Length; i++)
            {
                ListImage[i].enabled = true;
                yield return YI_SpeedPlayAnim;
            }
        }
    }
}
