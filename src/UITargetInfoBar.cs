/*
 * Fills a slider with health values and follows a world point by converting it to a screen
 * position on each SetPosition call.
 */
using UnityEngine;

public class UITargetInfoBar : MonoBehaviour
{
    [SerializeField]
    private UISlider Slider;

    private Transform TF;
    private GameObject GO;

    #region Mono
    /// <summary>
    /// The other methods use these cached references, so they rely on Awake having run.
    /// </summary>
    private void Awake()
    {
        TF = transform;
        GO = gameObject;
    }
    #endregion

    public void SetActive(bool state)
    {
        if (IsActive != state)
            GO.SetActive(state);
    }

    public bool IsActive
    {
        get { return GO.activeSelf; }
    }

    public void SetHealth(float value, float max)
    {
        Slider.Set(value, max);
    }

    public void SetPosition(Vector3 pos)
    {
        TF.position = CameraUtillity.MainWorldToScreenPoint(pos);
    }
}
