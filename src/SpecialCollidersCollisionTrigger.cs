using System;
using UnityEngine;

public class SpecialCollidersCollisionTrigger : MonoBehaviour
{
    [SerializeField]
    private Collider[] m_Colliders;
    public event Action<ContactPoint> CollisionEnter;
    public event Action<ContactPoint> CollisionStay;
    public event Action<ContactPoint> CollisionExit;
    
    private void OnCollisionEnter(Collision collision)
    {
        var contacts = collision.contacts;
        var countContacts = contacts.Length;
        var countColliders = m_Colliders.Length;
        for (int i = 0; i < countContacts; i++)
        {
            for (int j = 0; j < countColliders; j++)
            {
                if (contacts[i].thisCollider == m_Colliders[j] && CollisionEnter != null)
                    CollisionEnter(contacts[i]);
            }
        }
    }

    private void OnCollisionStay(Collision collision)
    {
        var contacts = collision.contacts;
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
        var contacts = collision.contacts;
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
