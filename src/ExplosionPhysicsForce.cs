/*
 * Pushes every rigidbody owner whose transform lies within the scaled radius as soon as the object
 * is enabled. Each owner is handled once. An IForceControl found in its children decides whether
 * to take the force; otherwise the force goes straight to the rigidbody.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Прилагает физическую силу в каждый Rigidbody в сцене в радиусе.
/// </summary>
public class ExplosionPhysicsForce : MonoBehaviour
{

    #region Fields

    /// <summary>
    /// Shared, non-allocating overlap buffer and per-blast list of owners already handled.
    /// </summary>
    private static Collider[] cols = new Collider[100];
    private static List<GameObject> ignoreDouble = new List<GameObject>(100);

    public float RadiusForce = 7.0F;
    public float explosionForce = 4.0F;
    public float Multiplier = 1;

    #endregion

    #region Unity lifecycles

    private void OnEnable()
    {
        Boom();
    }

    private IEnumerator Wait()
    {
        yield return null;
        Boom();
    }

    #endregion

    #region Methods

    /// <summary>
    /// Взрыв и прилагается физическая сила конкретного напрвления.
    /// </summary>
    private void Boom()
    {
        // Multiplier scales the radius and the force, and also serves as the upward modifier. With
        // RadiusForce 7, explosionForce 4 and Multiplier 2, this gives radius 14, force 8 and up
        // modifier 2.
        float radius = RadiusForce * Multiplier;

        Vector3 center = transform.position;

        int length = Physics.OverlapSphereNonAlloc(center, radius, cols, Physics.DefaultRaycastLayers, QueryTriggerInteraction.Ignore);
        // A full buffer may have dropped hits, so the query is repeated with allocation and the
        // larger result becomes the shared buffer.
        if (length == cols.Length)
        {
            cols = Physics.OverlapSphere(center, radius, Physics.DefaultRaycastLayers, QueryTriggerInteraction.Ignore);
            length = cols.Length;
        }

        ignoreDouble.Clear();
        for (int i = 0; i < length; i++)
        {
            Rigidbody rigi = cols[i].attachedRigidbody;
            bool isRigi = rigi != null;
            GameObject obj = isRigi ? rigi.gameObject : cols[i].gameObject;
            if (ignoreDouble.Contains(obj))
            {
                continue;
            }

            Transform otherTransform = obj.transform;
            Vector3 dir = otherTransform.position - center;

            // The range test uses the owner's transform position, not the collider, so an owner
            // whose pivot is outside the radius is skipped even when its collider overlaps.
            if (dir.sqrMagnitude > radius * radius)
            {
                continue;
            }

            ignoreDouble.Add(obj);

            ForceInfo info = new ForceInfo();
            info.ForceMode = ForceMode.Impulse;
            info.TypeForce = TypeAddForce.Explosion;
            info.ExplosionForce = explosionForce * Multiplier;
            info.ExplosionUpModifier = Multiplier;
            info.ExplosionRadius = radius;
            info.Position = center;
            info.Direction = dir;

            // Owners with neither IForceControl nor a rigidbody get no force.
            IForceControl iforce = obj.GetComponentInChildren<IForceControl>();
            if (iforce == null)
            {
                if (isRigi) info.Add(rigi);
            }
            else if (iforce.CanAddForce)
            {
                iforce.AddForce(info);
            }
        }
    }

    #endregion
}
