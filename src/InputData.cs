using UnityEngine;

public class InputData  {

	// логика
	// input - > ouptutside - > internal

	/// <summary>
	/// Input data for next translate info to hash. Outside.
	/// </summary>
	public Vector3 MoveDir; //mov
	/// <summary>
	/// Auto calculate by internal.
	/// </summary>
	public Vector3 RotDir;

	// Delta pos/rot
	public Vector3 DeltaMove; //admission
	public Quaternion DeltaRot;

	public Vector3 CurPos;

	// For external
	public Quaternion CurRotate;
	public Quaternion TargetRotate;

	public Vector3 VelocityMove;
	
	// inner, do not touch
	private InnerInputData input;

	public InputData(InnerInputData Input) {
		input = Input;
	}

	public float SqrMoveDir {
		get {return MoveDir.x*MoveDir.x + MoveDir.y*MoveDir.y + MoveDir.z*MoveDir.z;}
	}
	
	public void SetTypeMove(CharacterMoveType type) {
		input.SetArrayData(input.TypeMove,(int)type);
	}

	public void SetGroundState(CharacterGroundState type) {
		input.SetArrayData(input.GroundState, (int)type);
	}

	public void SetStateMove(CharacterMoveState type) {
		input.SetArrayData(input.StateMove,(int)type);
	}

	public void SetAirState(CharacterAirState type) {
		input.SetArrayData(input.AirState,(int)type);
	}

	public void SetFallState(CharacterFallState type) {
		input.SetArrayData(input.FallState,(int)type);
	}

	public void SetEnvironmentState(EnvironmentCharacterState type) {
		input.SetArrayData(input.EnvironmentState,(int)type);
	}
	
	public void SetTypeLinearMove(TypeLinearMove type) {
		input.LinearMove = (int)type;
	}

	public void SetBehaviour(CharacterBehaviourState type) {
		input.SetArrayData(input.BehaviourState,(int)type);
	}

	public void SetAction(int type) {
		input.Action = type;
	}
}
