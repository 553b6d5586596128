/*
 * Holds one public on/off flag, m_IsActive, which other code reads through IsActive and sets
 * through SetActive and SetDeactive.
 */
using UnityEngine;
using Obfuscator.Attribute;

namespace PrilaVan
{
    public class SwitchTrigger : MonoBehaviour
    {
        public bool m_IsActive;


        [DoNotRename]
        public bool IsActive()
        {
            return m_IsActive;
        }

        [DoNotRename]
        public void SetActive()
        {
            m_IsActive = true;
        }

        [DoNotRename]
        public void SetDeactive()
        {
            m_IsActive = false;
        }
    }
}
