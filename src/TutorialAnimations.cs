/*
 * Overrides two canvas animations so they keep their timing while the game is paused. Each
 * captures Time.timeScale once at start. With a positive scale it yields the WaitForSeconds
 * instructions. With a zero scale, where scaled waits would never end, it polls
 * Time.realtimeSinceStartup each frame until the same number of real seconds has passed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class TutorialAnimations : AnimationsInCanvas
{
    protected override IEnumerator AnimSwipeImage()
    {

        float ts = Time.timeScale;

        float btwnTime = 0;
        float playTime = 0;

        do
        {
            // An empty sprite list ends the coroutine at once.
            if (ListSpriteSwipeImage.Length == 0)
                break;

            // When RandomSpeed is set, each cycle draws new intervals within the configured
            // ranges.
            if (RandomSpeed)
            {
                btwnTime = UnityEngine.Random.Range(MinSpeedBetweenAnim, MaxSpeedBetweenAnim);
                playTime = UnityEngine.Random.Range(MinSpeedPlayAnim, MaxSpeedPlayAnim);

                YI_SpeedBetweenAnim = new WaitForSeconds(btwnTime * ts);
                YI_SpeedPlayAnim = new WaitForSeconds(playTime * ts);
            }

            Target.sprite = ListSpriteSwipeImage[0];
            
            if (ts > 0f)
            {
                yield return YI_SpeedBetweenAnim;
            }
            else
            {
                var pauseEndTime = Time.realtimeSinceStartup +
                    (RandomSpeed ? btwnTime : SpeedBetweenAnim);

                while (Time.realtimeSinceStartup < pauseEndTime)
                {
                    yield return null;
                }
            }

            // The first sprite is held for the between interval and each later one for the play
            // interval. Example: 3 sprites with both intervals at 0.5 give a 1.5 second cycle,
            // repeated while Loop is set.
            for (int i = 1; i < ListSpriteSwipeImage.Length; i++)
            {
                Target.sprite = ListSpriteSwipeImage[i];

                if (ts > 0f)
                {
                    yield return YI_SpeedPlayAnim;
                }
                else
                {
                    var pauseEndTime = Time.realtimeSinceStartup +
                        (RandomSpeed ? playTime : SpeedPlayAnim);

                    while (Time.realtimeSinceStartup < pauseEndTime)
                    {
                        yield return null;
                    }
                }
            }
        } while (Loop);
    }

    protected override IEnumerator AnimImageFlashColor()
    {
        float ts = Time.timeScale;

        float btwnTime = 0;
        float playTime = 0;

        // Runs until the coroutine is stopped: wait the between interval, show EndColor for the
        // play interval, then restore BeginColor.
        while (true)
        {
            if (RandomSpeed)
            {
                btwnTime = UnityEngine.Random.Range(MinSpeedBetweenAnim, MaxSpeedBetweenAnim);
                playTime = UnityEngine.Random.Range(MinSpeedPlayAnim, MaxSpeedPlayAnim);
                YI_SpeedBetweenAnim = new WaitForSeconds(btwnTime);
                YI_SpeedPlayAnim = new WaitForSeconds(playTime);
            }

            if (ts > 0f)
            {
                yield return YI_SpeedBetweenAnim;
            }
            else
            {
                var pauseEndTime = Time.realtimeSinceStartup +
                    (RandomSpeed ? btwnTime : SpeedBetweenAnim);
                while (Time.realtimeSinceStartup < pauseEndTime)
                {
                    yield return null;
                }
            }

            Target.color = EndColor;

            if (ts > 0f)
            {
                yield return YI_SpeedPlayAnim;
            }
            else
            {
                var pauseEndTime = Time.realtimeSinceStartup +
                    (RandomSpeed ? playTime : SpeedPlayAnim);
                while (Time.realtimeSinceStartup < pauseEndTime)
                {
                    yield return null;
                }
            }

            Target.color = BeginColor;
        }
    }
}
