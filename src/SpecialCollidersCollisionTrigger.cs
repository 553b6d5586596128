/*
 * Re-raises collision callbacks as enter, stay and exit events, one per contact point. Only
 * contacts on this object's own colliders that appear in the configured list are passed on. Enter
 * and stay store the latest contacts per other collider, and exit replays those stored contacts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpecialCollidersCollisionTrigger : MonoBehaviour
{
    [SerializeField]
    private Collider[] m_Colliders;
    public event Action<ContactPoint> CollisionEnter;
    public event Action<ContactPoint> CollisionStay;
    public event Action<ContactPoint> CollisionExit;
    /// <summary>
    /// Keyed by the other body's collider; entries are overwritten on every enter and stay and
    /// removed on exit.
    /// </summary>
    private readonly Dictionary<Collider, ContactPoint[]> m_LastContacts = new Dictionary<Collider, ContactPoint[]>();
    
    private void OnCollisionEnter(Collision collision)
    {
        var contacts = collision.contacts;
        m_LastContacts[collision.collider] = contacts;
        var countContacts = contacts.Length;
        var countColliders = m_Colliders.Length;
        for (int i = 0; i < countContacts; i++)
        {
            for (int j = 0; j < countColliders; j++)
            {
                // A contact fires once for each matching list entry, so a collider listed twice
                // raises the event twice per contact.
                if (contacts[i].thisCollider == m_Colliders[j] && CollisionEnter != null)
                    CollisionEnter(contacts[i]);
            }
        }
    }

    private void OnCollisionStay(Collision collision)
    {
        var contacts = collision.contacts;
        m_LastContacts[collision.collider] = contacts;
        var countContacts = contacts.Length;
        var countColliders = m_Colliders.Length;
        for (int i = 0; i < countContacts; i++)
        {
            for (int j = 0; j < countColliders; j++)
            {
                if (contacts[i].thisCollider == m_Colliders[j] && CollisionStay != null)
                    CollisionStay(contacts[i]);
            }
        }
    }

    private void OnCollisionExit(Collision collision)
    {
        ContactPoint[] contacts;
        // Stored contacts come from the last touching callback; the exit's own contacts are used
        // only for a collider never seen entering or staying.
        if (!m_LastContacts.TryGetValue(collision.collider, out contacts))
            contacts = collision.contacts;
        m_LastContacts.Remove(collision.collider);
        var countContacts = contacts.Length;
        var countColliders = m_Colliders.Length;
        for (int i = 0; i < countContacts; i++)
        {
            for (int j = 0; j < countColliders; j++)
            {
                if (contacts[i].thisCollider == m_Colliders[j] && CollisionExit != null)
                    CollisionExit(contacts[i]);
            }
        }
    }
}
