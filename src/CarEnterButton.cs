/*
 * Toggles the enter/exit vehicle button: it swaps the button sprite by car state, shows or hides
 * an ad marker, and calls the vehicle handler when the button is released.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CarEnterButton : MonoBehaviour
{
    [SerializeField]
    GameObject ADS;
    public UIPointerDownUpElements Button;

    public Sprite InCar;
    public Sprite OutCar;

    Image thisImg;

    public void SetSprite(bool state)
    {
        // true means the player is in a car: OutCar is shown and the ad marker is hidden.
        thisImg.sprite = state ? OutCar : InCar;

        if (state) ActiveADS(false);
    }

    public void ActiveADS(bool state)
    {

        if (ADS != null && ADS.activeSelf != state) ADS.SetActive(state);
    }

    bool isDestroy = false;

    public void Active(bool state)
    {
        // Ignored after OnDestroy, so late calls during teardown do not touch a destroyed object.
        if (isDestroy) return;

        if (gameObject != null) gameObject.SetActive(state);
    }

    void OnDestroy()
    {
        isDestroy = true;
    }

    void Awake()
    {
        thisImg = GetComponent<Image>();
    }

    public void Init()
    {
        if (Button != null)
        {
            // Unsubscribing first keeps repeated Init calls from adding the handler twice.
            Button.Callback -= OnClickButtonVehicle;
            Button.Callback += OnClickButtonVehicle;
        }
    }

    void OnClickButtonVehicle(int id, bool state)
    {
        // Only the release (state false) triggers the vehicle action.
        if (state) {
            return;
        }
        UserInterfaceCallback.OnClickButtonVeh();
    }

}
