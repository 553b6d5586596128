/*
 * Copies this placement's seat-blocking and special-colour settings onto the GroundVehDetails of
 * the object returned by a sibling IInstanceGetObject<GameObject> component. It does this once, at
 * start. Nothing is copied if either component is missing, and SpecialColor is only written when
 * the special-colour flag is set.
 */
using UnityEngine;
using Object = UnityEngine.Object;

public class ConstructorGroundVehicleDetails : MonoBehaviour
{
    [SerializeField] private bool BlockSeat;

    [SerializeField] private bool isSpecialColor;
    [SerializeField] private int specialColor;

    private void Start()
    {
        var i1 = GetComponent<IInstanceGetObject<GameObject>>();
        if (i1 != null)
        {
            var inObject = i1.Get();
            var vehDet = inObject.GetComponent<GroundVehDetails>();
            if (vehDet != null)
            {
                vehDet.BlockSeat = BlockSeat;
                vehDet.IsSpecialColor = isSpecialColor;
                if (isSpecialColor)
                {
                    vehDet.SpecialColor = specialColor;
                }
            }
        }
    }
}
