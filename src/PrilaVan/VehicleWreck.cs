/*
 * Gives a wreck a burning effect. Awake creates the fire once, at the child named
 * VisualEngineEffect or at the wreck's own transform when there is no such child. OnEnable
 * switches the fire back on each time the pooled wreck is shown again.
 */
using UnityEngine;
using VEHICLES.VisualEffects;

namespace PrilaVan
{
    public class VehicleWreck : MonoBehaviour
    {
        private GameObject m_VisualEffectEngine;
        [SerializeField]
        private Transform m_Fire;
        private void Awake()
        {
            if (m_Fire == null)
            {
                Get();
            }
            m_VisualEffectEngine = CarVisualEffectController.AddFireForWreck(new DefaultParameters(m_Fire == null ? transform : m_Fire),false);
        }

        [ContextMenu("Get")]
        private void Get()
        {
            m_Fire = TransformExtensions.FindTF(transform, "VisualEngineEffect");
        }
        private void OnEnable()
        {
            m_VisualEffectEngine.SetActive(true);
        }
    }
}
