/*
 * Maps flying-vehicle kinds to sensitivity arrays set in the inspector, and sends both loss of
 * application focus and a pause to one handler that acts only under touch control.
 */
using UnityEngine;
public class AirVehicleControlMediator : MonoBehaviour
{
    [SerializeField]
    Node[] m_SettingsFlyVehicle;

    /// <summary>
    /// Linear search over the configured nodes: the first node whose kind matches wins, and a kind
    /// with no node gets the shared default array.
    /// </summary>
    float[] GetSensivity(FlyKinds kind)
    {
        for (int i = 0; i < m_SettingsFlyVehicle.Length; i++)
        {
            if (m_SettingsFlyVehicle[i].Kind == kind) 
                return m_SettingsFlyVehicle[i].Sensivity;
        }
        return DEFAULT_SENSIVITY;
    }
    public bool TouchControl = true;
    /// <summary>
    /// A single shared array of four ones, handed out by reference to every caller of an unmatched
    /// kind.
    /// </summary>
    static readonly float[] DEFAULT_SENSIVITY = new float[4] { 1, 1, 1, 1 };

    class Node
    {
        public FlyKinds Kind;
        public float[] Sensivity;
    }

    void Init()
    {

    }
    void OnEnable()
    {

    }
    void OnDisable()
    {

    }
    void LossControlGame()
    {
        if (TouchControl)
        {

        }
    }
    void OnApplicationFocus(bool focusStatus)
    {
        if (!focusStatus)
            LossControlGame();
    }
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
            LossControlGame();
    }
    void OnInCar(VehicleInfo sender)
    {
        if (VehicleHelper.IsFly(sender)) return;
    }
    void OnOutCar(VehicleInfo sender)
    {

    }
    private void Update()
    {

    }

}
