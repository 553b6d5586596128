/*
 * Tracks which segment of the Points path the car is on. Start picks the segment at the nearest
 * point, and Update shifts the Prev/Cur pair forward or back as the car passes their ends, drawing
 * the segment and the line to Cur.
 */
using UnityEngine;

public class TestWaypoints : MonoBehaviour
{

    public Transform[] Points;
    public Transform Prev, Cur, Next;
    private int curP, prevP, nextP;
    private GtaStyleCarController car;

    private void Start() {
        car = GetComponent<GtaStyleCarController>();
        //находим ближайшую точку
        float d = float.MaxValue;
        int Id = 0;
        for (int i = 0; i < Points.Length; i++) {
            if ((Points[i].position - transform.position).sqrMagnitude < d) {
                d = (Points[i].position - transform.position).sqrMagnitude;
                Id = i;
            }
        }
        //находим следующую
        if (Id + 1 == Points.Length) {
            Id--;
        }
        prevP = Id;
        curP = Id + 1;
        Cur = Points[curP];
        Prev = Points[prevP];
    }

    /// <summary>
    /// Returns the local X part of the unit vector from Prev to the car, or 0 within 0.001 of Prev.
    /// If Prev lies straight to the car's left, this gives 1.
    /// </summary>
    float GetTargetPoint3() {
        Transform target = Prev;
        Vector3 localTarget;
        localTarget.x = transform.position.x - target.position.x;
        localTarget.y = transform.position.y - target.position.y;
        localTarget.z = transform.position.z - target.position.z;
        float magnitude = Mathf.Sqrt(
            localTarget.x * localTarget.x +
            localTarget.y * localTarget.y +
            localTarget.z * localTarget.z);
        if (magnitude == 0f || magnitude < 0.001f) {
            return 0;
        }
        magnitude = 1f / magnitude;
        localTarget = transform.InverseTransformDirection(localTarget);
        Debug.DrawLine(transform.position, transform.position + localTarget * 10f, Color.cyan);
        localTarget.x *= magnitude;
        localTarget.y *= magnitude;
        localTarget.z *= magnitude;
        return localTarget.x;
    }



    private void Update() {
        Debug.DrawLine(Prev.position, Cur.position, Color.blue);
        Debug.DrawLine(transform.position, Cur.position, Color.red);
        var prevToCurDist = (Prev.position - Cur.position).sqrMagnitude;
        var toCurDist = (transform.position - Cur.position).sqrMagnitude;
        var toPrevDist = (transform.position - Prev.position).sqrMagnitude;
        // All values are squared. With Prev at 0 and Cur at 10 on a line, the limit is 100. A car
        // at 11 is 121 from Prev and 1 from Cur (within 2 units), so it advances. A car at -3 is 9
        // from Prev and 169 from Cur, so it steps back.
        if (toPrevDist > prevToCurDist && toCurDist < 4) {
            if (curP + 1 != Points.Length) {
                prevP = curP;
                curP++;
                Cur = Points[curP];
                Prev = Points[prevP];
            }
        } else
            if (toPrevDist < prevToCurDist && toCurDist > prevToCurDist) {
                if (prevP - 1 != -1) {
                    curP = prevP;
                    prevP--;
                    Cur = Points[curP];
                    Prev = Points[prevP];
                }
            }

    }

}
