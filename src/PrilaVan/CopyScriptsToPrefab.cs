/*
 * On Start, moves every MonoBehaviour of CopybleObject onto the GameObject returned by the
 * required IObjectForWaypoint's Get. It reuses a component of the same type there or adds one,
 * copies public declared members through GetCopyOf, and destroys the source. Scripts implementing
 * INonCopybleScript, this one included, are skipped. Afterwards each entry in Events is invoked in
 * order.
 */
namespace PrilaVan
{
    using UnityEngine;
    using UnityEngine.Events;

    [RequireComponent(typeof(IObjectForWaypoint))]
    public class CopyScriptsToPrefab : MonoBehaviour, INonCopybleScript
    {
        [SerializeField] private GameObject  CopybleObject;
        [SerializeField] private bool        m_Debug;
        [SerializeField] private UnityEvent[] Events;

        // Use this for initialization
        private void Start()
        {
            var parent = GetComponent<IObjectForWaypoint>();

            MonoBehaviour[] behaviours = CopybleObject.GetComponents<MonoBehaviour>();
            for (int index = 0; index < behaviours.Length; index++)
            {
                if (!(behaviours[index] is INonCopybleScript))
                {
                    System.Type type = behaviours[index].GetType();
                    Component comp = parent.Get().GetComponent(behaviours[index].GetType());
                    if (comp == null)
                    {
                        comp = parent.Get().AddComponent(behaviours[index].GetType());
                    }

                    // The copy is written into comp itself, so the returned value is not needed.
                    comp.GetCopyOf(behaviours[index]);

                    Destroy(behaviours[index]);
                }
            }

            for (int i = 0; i < Events.Length; i++)
            {
                Events[i].Invoke();
            }
        }
    }
}
