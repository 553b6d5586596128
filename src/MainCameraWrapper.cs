/*
 * Exposes a CameraStateManager's camera and pivot station, and switches them on or off, through
 * AbstractCamera with a fixed ID of 1.
 */
using UnityEngine;

public class MainCameraWrapper : AbstractCamera
{
    [SerializeField] private CameraStateManager m_Main;

    public override IStation Pivot => m_Main.StateComponents.PivotStation;

    public override int ID => 1;

    public override void Active(bool state)
    {
        enabled = state;
        m_Main.StateComponents.Camera.enabled = state;
    }

    public override Camera Camera => m_Main.StateComponents.Camera;
}
