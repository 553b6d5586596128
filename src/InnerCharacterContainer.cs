/*
 * Finds the CharacterInfo on this object or a parent when the component is validated or wakes, and
 * logs an error if none exists.
 */
using UnityEngine;
using Debug = UnityEngine.Debug;

public class InnerCharacterContainer : MonoBehaviour
{
    [SerializeField]
    CharacterInfo Character;

    public bool IncludeInactive = true;

    void OnValidate()
    {
        Check();
    }

    /// <summary>
    /// Returns true when the character is missing.
    /// </summary>
    bool Check()
    {
        if (Character == null) Character = GetComponentInParent<CharacterInfo>();
        var res = Character == null;
        if (res) Debug.LogError(this.GetType() + " " + typeof(CharacterInfo) + " not exist");
        return res;
    }

    void Awake()
    {
        if (Check()) return;
    }
}
