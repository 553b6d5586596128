/*
 * Finds an IContactEnter among its children, inactive ones included, and forwards the write-only
 * Active property to it.
 */
using UnityEngine;

namespace SOLTAZO
{
    public class SOLTAZO_QG_View : MonoBehaviour
    {
        IContactEnter View;

        void Awake()
        {
            View = GetComponentInChildren<IContactEnter>(true);
        }

        void Update()
        {
        }

        public bool Active
        {
            set { View.Active(value); }
        }

        private void OnChange(SOLTAZOQuestGiverState state)
        {

        }

    }
}
