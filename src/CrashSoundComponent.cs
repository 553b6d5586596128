/*
 * Exposes the crash object type chosen in the inspector through the crash sound interface.
 */
using UnityEngine;
public class CrashSoundComponent : MonoBehaviour, ICrashSoundComponent
{
    [SerializeField]
    private CrashObjectType m_Type;

    public CrashObjectType GetCrashObjectType()
    {
        return m_Type;
    }
}
