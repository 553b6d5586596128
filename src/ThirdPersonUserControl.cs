/*
 * Turns stick input and a camera rotation into camera-relative movement for the target character's
 * ThirdPersonCharacter. It also handles jump and crouch from UI buttons and the C key. User
 * control and the character's AI exclude each other: AI activation events and a per-frame AI state
 * check switch user input off. SetTarget moves the AI subscriptions to a new character, and
 * ManualControl does the per-frame work.
 */
using System;
using UnityEngine;

public class CharacterMoveData
{
	public Vector2 MoveDir;
	public Quaternion Rot;

	public void SetMoveDir(float x,float y)
	{
		MoveDir.x = x;
		MoveDir.y = y;
	}
}

public class ThirdPersonUserControl : IUserMoveControl<CharacterInfo,CharacterMoveData>
{
	private CharacterInfo character;
	private ThirdPersonCharacter moveControl;
	
    bool isActive;

    /// <summary>
    /// Subscribes to static UI events; calling it more than once would subscribe the handlers
    /// again.
    /// </summary>
    public void Init()
    {
        UserInterfaceCallback.ClickJump += OnClickJump;
        UserInterfaceCallback.ClickCrouch += OnClickCrouch;
    }

	/// <summary>
	/// Detaches the AI events from the previous character before attaching them to the new one, so
	/// only the current target can toggle user control.
	/// </summary>
	public void SetTarget(CharacterInfo target)
	{
		if (character == target) return;

		if(character != null)
        {
			character.AI.WasActive -= OnActiveAI;
			character.AI.WasDeactive -= OnDeactiveAI;
		}

		character = target;
		moveControl = target.MoveControl;

		character.AI.WasActive += OnActiveAI;
		character.AI.WasDeactive += OnDeactiveAI;		
	}

	void OnClickJump()
	{
		// A jump always cancels crouch.
		moveControl.IsJump = true;
		moveControl.IsCrouch = false;
	}
	void OnClickCrouch()
	{
		moveControl.IsCrouch = !moveControl.IsCrouch;
	}
	void OnActiveAI()
	{
		// The character's GameObject must be active for AI activity changes to toggle user
		// control.
		if (character != null && character.GO.activeSelf)
        {
            InnerActive(false);
        }
	}
	void OnDeactiveAI()
	{
		if (character != null && character.GO.activeSelf)
        {
            InnerActive(true);
        }
	}

    public bool Active { get { return isActive; } set { InnerActive(value); } }

    void InnerActive(bool state)
    {
        isActive = state;
    }

	#region Move Type

	bool m_OnlyWalk = false;
    TypeLinearMove GetLinearType(float sqrDist)
    {
        TypeLinearMove type = TypeLinearMove.Idle;

        if (sqrDist > 0.01f)
		{
			if (sqrDist > 0f && sqrDist < 0.25f)
			{
				type = TypeLinearMove.Walk;
			}
			else if (sqrDist >= 0.25f)
			{
				type = m_OnlyWalk ? TypeLinearMove.Walk : TypeLinearMove.Run;
			}
		}

		return type;
	}

	public void SetOnlyWalk(bool state)
	{
		m_OnlyWalk = state;
	}

    TypeLinearMove GetFree2DType(float sqrDist)
    {
        TypeLinearMove type = TypeLinearMove.Idle;

        if (sqrDist > 0.01f && sqrDist > 0f)
        {
            type = TypeLinearMove.Walk;
        }

        return type;
    }

    #endregion

    public void MoveUpdate(CharacterMoveData data)
    {
    }

    public void ManualControl(Vector2 move, Quaternion rot)
    {
        if (isActive)
        {
            // Control drops to false as soon as the AI state is anything other than NoActive, and
            // stays off until SetUserControl or Active sets it again.
            isActive = (character.AI.State == ImprovedAICharacterControl.AIStateControl.NoActive);
        }
            


        if (!isActive) return;

        moveControl.PrepareToMove();


        InputData input = moveControl.Input;

        if (Input.GetKeyDown(KeyCode.C))
        {
            moveControl.IsCrouch = !moveControl.IsCrouch;
        }

        float sqrDist;

        if (!moveControl.Parameters.MatchTarget)
        {
            // MoveDir here still holds the direction written by the previous call; a horizontal
            // length below 0.1 (square 0.01) zeroes DeltaMove before Move runs.
            sqrDist = input.MoveDir.x * input.MoveDir.x + input.MoveDir.z * input.MoveDir.z;
            if (sqrDist < 0.01f)
            {
                input.DeltaMove = TransUtil.V3Zero;
            }
        }

        // Move runs before this call writes the new input, so the direction computed below takes
        // effect on the next call.
        moveControl.Move();

        Vector2 moveInput;

        moveInput.x = move.x;
        moveInput.y = move.y;

        Vector3 camForward = rot * TransUtil.V3Forward;
        Vector3 camRight = rot * TransUtil.V3Right;

        if (moveControl.MoveType == CharacterMoveType.Linear)
        {
            // Camera-relative direction on the ground plane: forward times stick Y plus right
            // times stick X. Example: identity rotation and stick (0, 1) give MoveDir (0, 1) in
            // X/Z, so sqrDist is 1, which is Run, or Walk when m_OnlyWalk is set; stick (0.3, 0)
            // gives 0.09, which is Walk.
            input.MoveDir.x = camForward.x * moveInput.y + camRight.x * moveInput.x;
            input.MoveDir.z = camForward.z * moveInput.y + camRight.z * moveInput.x;

            input.RotDir.x = input.MoveDir.x;
            input.RotDir.z = input.MoveDir.z;



            sqrDist = input.MoveDir.x * input.MoveDir.x + input.MoveDir.z * input.MoveDir.z;

            moveControl.Input.SetTypeLinearMove(GetLinearType(sqrDist));
        }
        else
        {
            // In this mode the body faces the camera's forward rather than the move direction.
            input.RotDir.x = camForward.x;
            input.RotDir.z = camForward.z;

            if (!moveControl.Parameters.UseRotDir)
            {
                // Only the camera yaw is kept, so the character turns without pitching or rolling.
                Vector3 angle = rot.eulerAngles;
                angle.x = angle.z = 0f;

                input.TargetRotate = Quaternion.Euler(angle);
            }

            input.MoveDir.x = camForward.x * moveInput.y + camRight.x * moveInput.x;
            input.MoveDir.z = camForward.z * moveInput.y + camRight.z * moveInput.x;

            sqrDist = input.MoveDir.x * input.MoveDir.x + input.MoveDir.z * input.MoveDir.z;

            moveControl.Parameters.SmoothRot = false;

            // Any stick input above the 0.01 squared threshold is Walk in this mode; there is no
            // Run.
            moveControl.Input.SetTypeLinearMove(GetFree2DType(sqrDist));
        }
    }

    /// <summary>
    /// Hands control from the AI to the player; SetAIControl below does the reverse.
    /// </summary>
    public void SetUserControl()
    {
        character.AI.Active(false);
        InnerActive(true);
    }

    public void SetAIControl()
    {
        character.AI.Active(true);
        InnerActive(false);
    }
}
