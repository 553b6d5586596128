/*
 * Spins its transform 180 degrees per second on unscaled time, so it keeps turning while the game
 * is paused; GoLoading shows or hides it.
 */
using UnityEngine;

public class IndicatorLoading : MonoBehaviour
{
    public bool GoLoading
    {
        set
        {
            goLoading = value;
            this.gameObject.SetActive(goLoading);
        }
    }

    private bool goLoading = false;

    private void Update()
    {
        this.transform.Rotate(0, 0, 180 * Time.unscaledDeltaTime);
    }
}
