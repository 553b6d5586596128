using UnityEngine;

public class MenuCameraRotator : MonoBehaviour {

    public float RotationAmount;
    Vector3 RotationVector;

	/// <summary>
	/// The vector is built once, so later changes to RotationAmount have no effect.
	/// </summary>
	void Awake () {
        RotationVector = new Vector3(0,RotationAmount,0);
	}
	
	/// <summary>
	/// Turns by RotationAmount degrees per rendered frame, not per second.
	/// </summary>
	void Update () {
        transform.Rotate(RotationVector); 
	}
}
