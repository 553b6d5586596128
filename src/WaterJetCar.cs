/*
 * Water cannon on a vehicle. It holds a jet particle component, either assigned or taken from a
 * spawner at Start, and forwards aim direction and per-frame updates to it. It also exposes the
 * jet's position, velocity and owning GameObject. The parameterless SwitchJet toggles the jet,
 * while the bool overload forces a state.
 */
using PrilaVan;
using UnityEngine;

public class WaterJetCar : MonoBehaviour
{
    private VehicleInfo m_VehInfo;
    
    [SerializeField]
    private SimplePrefabSpawner m_SpawnerWaterJet;
    [SerializeField]
    private WaterJetParticles m_WaterJet;
    [SerializeField]
    private Transform m_TargetRot;
    
    private bool m_ActiveJet;
    private Vector3 m_Direction = Vector3.forward;

    private bool IsInited
    {
        get { return m_WaterJet != null; }
    }

    public Vector3 WaterJetPos
    {
        get
        {
            return m_WaterJet != null
                ? m_WaterJet.transform.position
                : transform.position;
        }
    }

    public Vector3 WaterJetVelocity
    {
        get
        {
            return m_WaterJet != null
                ? m_WaterJet.transform.forward * m_WaterJet.Speed
                : Vector3.zero;
        }
    }

    /// <summary>
    /// Falls back to this object when no vehicle info is attached; the controller compares this
    /// with the vehicle being left.
    /// </summary>
    public GameObject GO
    {
        get
        {
            return m_VehInfo != null
                ? m_VehInfo.GO
                : gameObject;
        }
    }

    private void Awake()
    {
        m_VehInfo = GetComponent<VehicleInfo>();
    }

    private void Start()
    {
        if (m_WaterJet == null)
            m_WaterJet = m_SpawnerWaterJet.GetObject().GetComponent <WaterJetParticles>();
        
        m_WaterJet.SetTargetRotate(m_TargetRot);
        m_ActiveJet = false;
        // m_ActiveJet is false here, so the jet starts switched off.
        SwitchJet();
    }

    public void SetDirection(Vector3 direction)
    {
        m_Direction = direction;
    }

    public void ManualUpdate(float deltaTime)
    {
        if(!IsInited) return;
        if(!m_WaterJet.IsActive) return;

        m_WaterJet.ManualUpdate(m_Direction, deltaTime);
    }

    public void SwitchJet()
    {
        SwitchJet(m_ActiveJet);
    }
    public void SwitchJet(bool state)
    {
        if(!IsInited) return;
        
        if (state)
            m_WaterJet.SwitchOn();
        else
            m_WaterJet.SwitchOff();

        // Stores the opposite of the applied state, so m_ActiveJet is always the state the next
        // parameterless call will apply.
        m_ActiveJet = !state;
    }
}
