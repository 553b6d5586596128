/*
 * Ground vehicle that caches its traffic AI and navigation and checks its tilt every frame.
 * Near-upright vehicles move all colliders to a separate layer. Tilted ones return to their
 * original layer and, once nearly stopped, take periodic damage.
 */
using System;
using UnityEngine;
public class GroundVehicle : VehicleInfo
{
    /// <summary>
    /// -10000 marks the value as unset; the first Init of any ground vehicle sets it to layer 29,
    /// shared by all instances.
    /// </summary>
    static int optimiseLayer = -10000;
    static readonly float optimizeAngle = 25f;
    [NonSerialized, HideInInspector]
    public TSTrafficAI AI;
    [NonSerialized, HideInInspector]
    public TSNavigation Navigation;
    int defLayer;
    float m_TimerShifterForDamage;
    float m_WaitBeforeDamage = 2f;
    bool m_Shifter;

    protected override void Init()
    {       
        AI = GetComponent<TSTrafficAI>();
        Navigation = GetComponent<TSNavigation>();
        defLayer = GO.layer;
        if (optimiseLayer == -10000)
            optimiseLayer = 29;
    }
    protected override bool CheckIgnoreObject(GameObject go)
    {
        return AI.playerSensor != null && AI.playerSensor.gameObject == go;
    }
    void Update()
    {
        Vector3 angles = TF.rotation.eulerAngles;
        // Euler angles lie in [0, 360), so a pitch of 350 counts as 10 degrees off level; both
        // pitch and roll must be within 25 degrees.
        if ((angles.x < optimizeAngle 
            || angles.x > (360f - optimizeAngle))
            && (angles.z < optimizeAngle 
            || angles.z > (360f- optimizeAngle)))
        {
            CollidersControl.AllChangeLayer(optimiseLayer);
            m_TimerShifterForDamage = m_WaitBeforeDamage;
            m_Shifter = false;
        }
        else
        {
            CollidersControl.AllChangeLayer(defLayer);
            // Once the tilted vehicle's squared speed drops under 1, the flag latches until the
            // vehicle is upright again, even if it speeds up.
            if(!m_Shifter)
                m_Shifter = RB.velocity.sqrMagnitude < 1f;
        }
        if (m_Shifter)
        {
            // The timer starts at 2 s, so the first hit lands about 2 s after latching and then
            // every 1 s; each hit is 10% of max health, e.g. 100 of 1000.
            if(m_TimerShifterForDamage < 0f)
            {
                ((IDamageReceiver)LifeControl).SetDamage(LifeControl.HealthPoints.Max * 0.1f);
                m_TimerShifterForDamage = 1f;
            }
            else
            {
                m_TimerShifterForDamage -= TimeManager.TimeDeltaTime;
            }
           
        }
        
    }
}
