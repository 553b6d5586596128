/*
 * A single-instance bridge between the control UI and the current aircraft. Channel arrays from
 * the UI are re-raised to subscribers of the ITransmitter<ChannelsInfo> event. Telemetry arriving
 * through IReceiver<TelemetryInfo> is stored. Bind links the controller and an aircraft with two
 * InfoBinders, one per info type, in opposite argument orders.
 */
using UnityEngine;
using UnityEngine.Events;
using System;
using Air;

public class AircraftControlUIController : MonoBehaviour, IReceiver<TelemetryInfo>, ITransmitter<ChannelsInfo>
{
    private TelemetryInfo m_Telemetry;

    private InfoBinder<TelemetryInfo> m_TelemetryBinder;
    private InfoBinder<ChannelsInfo> m_ChannelsBinder;

    [SerializeField]
    private AircraftControlUI m_UI;
    [SerializeField]
    private bool m_ForceTouch;

    private static AircraftControlUIController m_I = null;

    public static AircraftControlUIController I { get { return m_I; } }

    void Awake()
    {
        if (m_I != null)
        {
            enabled = false;
            return;
        }
        m_I = this;
    }

    void Start()
    {
        if (m_UI != null)
        {
            m_UI.OnChannelsUpdate += ShannelsUpdate;
        }
        // The UI starts hidden until SetActiveUI(true) is called.
        SetActiveUI(false);

        m_UI.ForceTouchPad = m_ForceTouch;
    }

    public void SetFreeGasInput(bool value)
    {
        m_UI.SetFreeGasInput(value);
    }

    public void SetAirControlType(AirControlType type)
    {
        m_UI.ControlType = type;
    }

    public void SetActiveUI(bool state)
    {
        m_UI.gameObject.SetActive(state);
    }

    private void TelemetryUpdate(TelemetryInfo info)
    {
        m_Telemetry = info;
    }


    void IReceiver<TelemetryInfo>.UpdateInfo(TelemetryInfo info)
    {
        TelemetryUpdate(info);
    }

    private void ShannelsUpdate(ChannelsInfo channels)
    {
        if (m_OnInfoUpdate != null)
        {
            m_OnInfoUpdate(channels);
        }
    }

    private event Action<ChannelsInfo> m_OnInfoUpdate;
    /// <summary>
    /// Explicit implementation: subscribers reach the private event only through the interface.
    /// </summary>
    event Action<ChannelsInfo> ITransmitter<ChannelsInfo>.OnInfoUpdate
    {
        add
        {
            m_OnInfoUpdate += value;
        }

        remove
        {
            m_OnInfoUpdate -= value;
        }
    }

    /// <summary>
    /// Each existing binder is unbound before it is replaced, so calling Bind again swaps the
    /// aircraft.
    /// </summary>
    public void Bind(AircraftBase aircraft)
    {
        if (m_ChannelsBinder != null)
        {
            m_ChannelsBinder.UnBind();
        }
        m_ChannelsBinder = new InfoBinder<ChannelsInfo>(this, aircraft);
        m_ChannelsBinder.Bind();

        if (m_TelemetryBinder != null)
        {
            m_TelemetryBinder.UnBind();
        }
        m_TelemetryBinder = new InfoBinder<TelemetryInfo>(aircraft, this);
        m_TelemetryBinder.Bind();
    }

    /// <summary>
    /// The binder references are kept, so a later Bind calls UnBind on them once more before
    /// replacing them.
    /// </summary>
    public void UnBind()
    {
        if (m_ChannelsBinder != null)
        {
            m_ChannelsBinder.UnBind();
        }

        if (m_TelemetryBinder != null)
        {
            m_TelemetryBinder.UnBind();
        }
    }
}
