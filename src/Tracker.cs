/*
 * Every LateUpdate, moves this object to the current player object's position, replacing each axis
 * flagged fix with the matching Offset component.
 */
using UnityEngine;

public class Tracker : MonoBehaviour
{
    private Transform selfTrans;
    public bool fixX;
    public bool fixY;
    public bool fixZ;
    public Vector3 Offset = Vector3.zero;

    private void Awake()
    {
        selfTrans = this.transform;
    }

    /// <summary>
    /// LateUpdate runs after the Update calls of the frame, so the position read is the player's
    /// position for this frame.
    /// </summary>
    private void LateUpdate()
    {
        Vector3 pPos = Player.CurrentObjectPlayerControl.position;
        // Offset matters only on fixed axes; for example, fixY with Offset.y 5 keeps y at 5
        // whatever the player's height.
        if(fixX) pPos.x = Offset.x;
        if(fixY) pPos.y = Offset.y;
        if(fixZ) pPos.z = Offset.z;

        selfTrans.position = pPos;
    }
}
