/*
 * Exposes a string identifier set in the Unity inspector.
 */
using UnityEngine;

public class ObjectIdentifier : MonoBehaviour
{
    [SerializeField]
    private string m_NameID;

    public string GetName()
    {
        return m_NameID;
     }
}
