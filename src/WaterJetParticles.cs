/*
 * Drives a water jet particle system. While active, it turns its aim transform toward a requested
 * direction. Its particle collisions push rigidbodies and knock characters into a back fall, and
 * switching off stops emission and sound. The collision list and particle buffer are allocated
 * once in Awake and reused.
 */
using System.Collections.Generic;
using UnityEngine;

public class WaterJetParticles : MonoBehaviour
{
    private ParticleSystem m_Particle;
    List<ParticleCollisionEvent> collisionEvents;
    ParticleSystem.Particle[] m_Particles;
    int numParticlesAlive;
    private bool m_IsActive;
    [SerializeField]
    private AudioSource m_WaterSound;

    [SerializeField]
    private Transform m_TargetRotate;
    [SerializeField]
    private float m_RotationLerpFactor = 5f;

    public bool IsActive                                                       
    { get { return m_IsActive; } }

    public float Speed
    {
        get
        {
            return m_Particle != null
                ? m_Particle.main.startSpeed.constant
                : 0f;
        }
    }
    
    public void SetTargetRotate(Transform targetRot)
    {
        m_TargetRotate = targetRot;
    }

    private void Awake()
    {
        m_Particle = GetComponent<ParticleSystem>();
        collisionEvents = new List<ParticleCollisionEvent>(100);
        // Sized to the system's max particle count so GetParticles can copy every live particle.
        m_Particles = new ParticleSystem.Particle[m_Particle.main.maxParticles];
    }

    private void Start()
    {
        AudioController.RegisterSource(m_WaterSound);
    }

    private void OnDestroy()
    {
        AudioController.UnRegisterSource(m_WaterSound);
    }

    void OnParticleCollision(GameObject other)
    {
        var charInfo = other.GetComponent<CharacterInfo>();
        // A character is pushed through its own rigidbody; any other object is pushed only if it
        // has a Rigidbody.
        Rigidbody body = charInfo == null ? other.GetComponent <Rigidbody>() : charInfo.RB;
        collisionEvents.Clear();
        int numCollisionEvents = m_Particle.GetCollisionEvents(other, collisionEvents);
        for (int i = 0; i < numCollisionEvents; i++)
        {
            if (body != null)
            {
                // Each event adds its particle velocity times 100 as a force, so more hits in one
                // callback push harder.
                var force = collisionEvents[i].velocity * 100;
                body.AddForce(force);
            }
                
            // A character not already falling is turned to face against the water and put into the
            // back fall state.
            if (charInfo != null && !charInfo.MoveControl.IsFallState)
            {
                charInfo.MoveControl.Input.RotDir = -collisionEvents[i].velocity;
                charInfo.MoveControl.SetFallState(CharacterFallState.FallBack);
            }
        }
    }

    public void ManualUpdate(Vector3 direction, float deltaTime)
    {
        if(!m_IsActive) return;
        // Uses the parent's up as the up axis; the Slerp fraction deltaTime × 5 closes about 8% of
        // the gap per frame at 60 fps.
        var toRot = Quaternion.LookRotation(direction, m_TargetRotate.parent.up);
        m_TargetRotate.rotation = Quaternion.Slerp(m_TargetRotate.rotation, toRot, deltaTime*m_RotationLerpFactor);
    }

    public void SwitchOn()
    {
        // The flag is set even without a particle system, so IsActive and aiming still work with
        // nothing to play.
        m_IsActive = true;
        if(m_Particle == null) return;
        m_Particle.Play();
        m_WaterSound.Play();
    }

    public void SwitchOff()
    {
        m_IsActive = false;
        if(m_Particle == null) return;
        m_Particle.Stop();
        if (m_Particles == null)
            m_Particles = new ParticleSystem.Particle[m_Particle.main.maxParticles];
        numParticlesAlive = m_Particle.GetParticles(m_Particles);
        
        // Only when one or two particles remain are they removed at once by zeroing their
        // lifetime; three or more are left to expire on their own.
        if (numParticlesAlive > 0 && numParticlesAlive < 3)
        {
            for (int i = 0; i < numParticlesAlive; i++)
            {
                m_Particles[i].remainingLifetime = 0;
            }
            m_Particle.SetParticles(m_Particles, numParticlesAlive);
        }
        m_WaterSound.Stop();
    }
}
