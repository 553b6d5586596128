using System;
/// <summary>
/// Some configs about character. Also you can override this class for tuning character in your game.
/// </summary>
[Serializable]
public class Parameters {
	
	// Damp, Anim
	public float DampAnim; // fix Hash IssueParametersTransform
	// For processes. DontClear it
	public bool DisableRotation, DisableMove; // Only for AI, do not touch
	public bool MatchTarget;

	/// <summary>
	/// Smooths the rot. default - no. curRotate = mathf.lerp(curRotate,tagetRotate,commonSpeedRotate)
	/// </summary>
	public bool SmoothRot;

	/// <summary>
	/// Down speed then is move
	/// </summary>
	public bool UseOverrideMoveSpeed;
	public float OverrideMoveSpeed;

	/// <summary>
	/// The option is used to automatically stand up after push or stumble. Else if autoGetUp = false the character will fall and freeze.
	/// </summary>
	public bool AutoGetUp = true;
	/// <summary>
	/// The option is used to get up after ragdoll.
	/// </summary>
	public bool RagdollGetUp = true;

	
	public float MoveSpeed = 4.0f;
	public bool UseMoveSpeed = true;
	
	public bool UseRotDir = true;
	public float TurnSpeed = 5.0f;
	public CharacterMoveType DefaultTypeMove = CharacterMoveType.Linear;
}
