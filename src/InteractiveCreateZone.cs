/*
 * Serializable vehicle spawn zone: trigger and spawn positions, a check box given by Center and
 * HalfSize, and a rotation whose quaternion is computed on first use.
 */
using UnityEngine;

[System.Serializable]
public class InteractiveCreateZone
{
    public int ID;
    
    public Vector3 PositionTriggerZone;

    public Vector3 Position;

    public Vector3 Center;

    public Vector3 HalfSize;
    
    public Vector3 Rotation;

    private Quaternion qua;
    private bool isQua;
    /// <summary>
    /// Cached after the first read, so later changes to Rotation apply only after SetQua is called
    /// again.
    /// </summary>
    public Quaternion Qua
    {
        get
        {
            if (!isQua)
            {
                SetQua();
            }

            return qua;
        }
    }

    public void SetQua()
    {
        isQua = true;
        qua = Quaternion.Euler(Rotation);
    }
}
