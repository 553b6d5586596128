/*
 * Moves a character along NavMeshAgent paths while the character's ThirdPersonCharacter does the
 * actual motion. Each Update feeds the agent's desired velocity into moveControl.Input and calls
 * PrepareToMove and Move. It then applies state changes gathered in flags, firing the matching
 * event only when State really changes among NoActive, Stopped, Resumed and ReachedTarget. In
 * NonePositionControl the agent is pulled after the character each frame and warped when the two
 * drift apart, and CheckOnNavMesh re-initialises an agent that is off the NavMesh. Awake picks the
 * move controller and runs SetDefault, which leaves State at Stopped.
 */
using System;
using UnityEngine;

public sealed class ImprovedAICharacterControl : MonoBehaviour {

	public enum TypeAITarget {
		Dynamic,
		Static
	}

	public enum TypeAITransformControl {
		NonePositionControl,
		PositionControl
	}

	public enum AIStateControl {
		NoActive,   // NoControl AI
		Stopped,    // Disable Control AI
		Resumed,    // Control AI
		ReachedTarget
	}

	public bool autoStopDisable = false;
	private const float epsStopDistance = 0.01f;
	
	private const float acceleration = 0f;
	
	private const float epsSqrDistanceForHunt = 0.1f;

	private const float epsRotate = 1f;

	private const float defaultWarpAI = 4f; // = distance
	private const float defaultWarpAIForHeight = 0.25f; // = deltaPos

	private const float agent_accel = 0f;
	private const float agent_speed = 1.0f;
	private const float agent_angular = 360.0f;
	
	[HideInInspector]
	public UnityEngine.AI.NavMeshAgent Agent;
	
	[HideInInspector]
	public CharacterInfo Character;
	
	private ThirdPersonCharacter moveControl;
	
	public TypeAITarget AITypeTarget;
	public TypeLinearMove TypeMove;
	public TypeAITransformControl AITypeControl; // if true, character is attached to agent-pos, default is false
	
	public AIStateControl State;

	private Transform target,lookTarget; // цель
	
	private Vector3 targPos;  //target pos
	private Vector3 lastTargPos; // last target position 
	// for optimization
	public bool HuntTarget  = true;
	[SerializeField]
	private float 
		SquareDistanceForHuntTarget = 2f,
		StoppingDistance = 0.5f;

	private bool lookAtTarget;
	private float curRotateEps;

    // For disable AIControl
    private bool m_IsActive;

    // in editor set as inputScale
    [SerializeField]
    private bool thisGameObject = true;
	
	private Transform rotTarget;
	private Quaternion rotTargetValue;
    private int countCheckOnNavMesh;
    private float prevTimeForCheckOnNavMesh;
	
	/// <summary>
	/// Хак для оптимизации, значит переменной указывает на то,через какую разницу между предыдущим и
	/// текущим положением цели делать перерасчет SetDestination
	/// (<=0) - отключен,
	/// (>0) - включен. Определять в квадрате дистанции.
	/// </summary>
	[Tooltip("Хак для оптимизации, значит переменной указывает на то,через какую разницу между предыдущим и " +
        "текущим положением цели делать перерасчет SetDestination " +
        "(<=0) - отключен, (>0) - включен. Определять в квадрате дистанции.")]
	public float HackToOptimize = -1f;

    // Find this gameObject as inputscale
    private DefaultComponents aiObject;

    [SerializeField]
    private bool isLog;

    private bool m_ActiveCheckAgentOnNavmesh = true;


    public event Action WasReachedTarget;
    public event Action WasStopped;
    public event Action WasResumed;
    public event Action IsLookTargetAsSignal;
    public event Action WasActive;
    public event Action WasDeactive;


    /// <summary>
    /// Agent radius scaled by the mean of the X and Z local scale; radius 0.5 at scale (2, 1, 4)
    /// gives 0.5 * 3 = 1.5.
    /// </summary>
    public float GetCorrectAgentRadius {
        get { return Agent.radius * ((transform.localScale.x + transform.localScale.z)*0.5f); }
    }

	public bool ReachTarget {
		get {
			return Agent != null ? State == AIStateControl.ReachedTarget : false;
		}
	}
	
	public void SetStoppingDistance(float stopDist) {
		// Clamped to at least 0.01. The hunt threshold, stored squared, is then raised to at least
		// the squared stopping distance: a stopping distance of 2 lifts a hunt value of 2 to 4, so
		// a target still inside the stopping circle does not restart the chase.
		StoppingDistance = stopDist < epsStopDistance ? epsStopDistance : stopDist;  
		Agent.stoppingDistance  = StoppingDistance;
		
		float d = StoppingDistance * StoppingDistance;
		if(SquareDistanceForHuntTarget < d) SquareDistanceForHuntTarget = d;
	}
	
	public void SetHunterDistance(float huntDist) {
		// Takes a plain distance and stores its square, with a minimum of 0.1; 0.2 gives 0.04,
		// which is raised to 0.1.
		SquareDistanceForHuntTarget = huntDist*huntDist < epsSqrDistanceForHunt ? epsSqrDistanceForHunt : huntDist*huntDist;
	}

	public void WarpCharacter(Vector3 _pos) {
		// Moving the transform and the agent together keeps UpdateAgentPosition from seeing a
		// large offset.
		Character.TF.position = _pos;
		Agent.Warp(_pos);
	}

    // Control Active AI
    public bool IsActive {
        get {return m_IsActive;}
    }

    public void Active(bool state) {
        m_IsActive = state;
        // Deactivating clears both targets, stops the agent if it is on the NavMesh and zeroes the
        // movement input. Activating only returns to Stopped, so a target must be set again before
        // the character moves.
        if (!m_IsActive) {
            target = null;
            LookAtTarget(null);
			if(Agent.isOnNavMesh)
           	 	Agent.isStopped = true;
            State = AIStateControl.NoActive;
            moveControl.Input.SetTypeLinearMove(TypeLinearMove.Idle);
            moveControl.Input.MoveDir = TransUtil.V3Zero;
            moveControl.Input.DeltaMove = TransUtil.V3Zero;
			if(WasDeactive != null) WasDeactive();
        }
        else {
            State = AIStateControl.Stopped;
            moveControl.Input.SetTypeMove(CharacterMoveType.Linear);
			if(WasActive != null) WasActive();
        }
    }
	
	public Transform RotateTarget {
		get {return rotTarget;}
		set {rotTarget = value;}
	}
	
	public Transform GetTarget { get {return target;} }
	
	/// <summary>
	/// Sets the AI's destination (target). Can be either a Transform or a Vector3. Can be null.
	/// </summary>
	/// <param name="Target">Target.</param>
	public void SetTarget(Transform Target) {
		if(Target == null) {
			target = null;
			Stop ();
			return;
		}
		
		// Static targets are sampled once here; Dynamic targets are stored and re-pathed from
		// Update.
		if(AITypeTarget == TypeAITarget.Static) {
			targPos = Target.position;
			if(Agent.isOnNavMesh)
				Agent.SetDestination(targPos);
		}
		else if(AITypeTarget == TypeAITarget.Dynamic) {
			target = Target;
		}

		Move ();
	}
	
	public void SetTarget(Vector3 Target) {
		// A Vector3 target always switches the mode to Static, which then also applies to later
		// Transform targets.
		AITypeTarget = TypeAITarget.Static;

		targPos = Target;
		if(Agent.isOnNavMesh)
			Agent.SetDestination(targPos);

		Move ();
	}
	
	public void Stop() {
		// Stop, Move and ReachedEnd change State and fire their event only on a real transition,
		// so repeated calls are silent.
		if(State != AIStateControl.Stopped) {
			State = AIStateControl.Stopped;
			if(Agent.isOnNavMesh)
				Agent.isStopped = true;
			if(WasStopped != null) WasStopped();
		}
	}

	public void Move() {
		if(State != AIStateControl.Resumed) {
			State = AIStateControl.Resumed;
			if(Agent.isOnNavMesh)
				Agent.isStopped = false;
			if(WasResumed != null) WasResumed();
		}
	}

	private void ReachedEnd() {
		if(State != AIStateControl.ReachedTarget) {
			State = AIStateControl.ReachedTarget;

			if(Agent.isOnNavMesh) {
				Agent.isStopped = false;
				// The path is cleared once the end is reached; the hunt check in Update restarts
				// movement if the target moves away.
				Agent.ResetPath();
			}

			if(WasReachedTarget != null) WasReachedTarget();
		}
	}
	
	public void LookAtTarget(Transform Target) {
		if(Target == null) {
			if(lookAtTarget) {
				lookAtTarget = false;
				lookTarget = null;
				curRotateEps = epsRotate;
			}
		}
		else {
			// Setting the same target again is ignored, so the rotation tolerance is not reset.
			if(lookTarget == Target) return;
			
			lookAtTarget = true;
			lookTarget = Target;
			curRotateEps = epsRotate;
		}
	}

	private void SetDefault() {
        ResetCheckOnNavMesh();
        m_ActiveCheckAgentOnNavmesh = true;
		// The agent never rotates the character; rotation comes from moveControl. In
		// NonePositionControl it does not move the character either, and its speed, zero
		// acceleration and angular speed are fixed to the constants.
		Agent.updateRotation = false;
		Agent.updatePosition = AITypeControl == TypeAITransformControl.PositionControl;

		SetStoppingDistance(StoppingDistance);

		if(AITypeControl == TypeAITransformControl.NonePositionControl) {
			Agent.updatePosition = false;
			Agent.speed = agent_speed;
			Agent.acceleration = agent_accel;
			Agent.angularSpeed = agent_angular;
		}
		else {
			Agent.updatePosition = true;
		}
		
		State = AIStateControl.Stopped;
		target = null;
		LookAtTarget(null);
	}
	
	bool CheckNoActiveState {
		get {
			bool endApp = State == AIStateControl.NoActive;
			return endApp;
		}
	}

	/// <summary>
	/// Returns true when this frame's step DeltaMove would reach or pass EndPos, and then shortens
	/// DeltaMove on X and Z to the exact remaining offset. A zero step on the XZ plane returns
	/// false.
	/// </summary>
	bool CheckForDeltaMove (Vector3 EndPos) {

		InputData _input = moveControl.Input;

		float dx0 = EndPos.x - _input.CurPos.x;
		float dy0 = EndPos.y - _input.CurPos.y;
		float dz0	=	EndPos.z - _input.CurPos.z;
		
		float sqrLength = _input.DeltaMove.x*_input.DeltaMove.x + _input.DeltaMove.z*_input.DeltaMove.z; // XZ-plane

		if(sqrLength > 0) { // is moving
			
			// calculate for end on projection
			float
			relX	= _input.DeltaMove.x,
			relY	= _input.DeltaMove.y,
			relZ	= _input.DeltaMove.z;
			
			// as vector direction
			float
				recX = - dx0,
				recY = - dy0,
				recZ = - dz0;
			
			// >0 - this future moving, <=0 - before this
			float dotVel = recX * relX + recY * relY + recZ * relZ;
			const float m1 = -1f;
			
			// -1/(d*d) * (Mov,As)
			float factor = dotVel*(m1/sqrLength);
			
			// if t in [0;1]
			if(factor >= 0f && factor <= 1f) {
				
				Vector3 projPoint = default(Vector3);
				projPoint.x = EndPos.x - (_input.CurPos.x + factor * relX); // Pos + t * Admission
				projPoint.z = EndPos.z - (_input.CurPos.z+ factor * relZ); // Pos + t1 * Admission
				
				// XZ-plane
				float sqrDiffDist = (projPoint.x)*(projPoint.x) + (projPoint.z)*(projPoint.z);
				
				if (sqrDiffDist < sqrLength) { // if character located before mov dir
					_input.DeltaMove.x = dx0;
					_input.DeltaMove.z = dz0;
					return true;
				}
			}
			
			// over point
			// sqrProjEndDist = DirectToTarget.r^2
			float sqrProjEndDist = dx0*dx0 + dz0*dz0 + dy0*dy0;
			
			// Otherwise the step still ends the move when the whole offset to EndPos is shorter
			// than the step or its square is below 0.1.
			if(sqrProjEndDist < sqrLength || sqrProjEndDist < epsSqrDistanceForHunt) {
				_input.DeltaMove.x = dx0;
				_input.DeltaMove.z = dz0;
				return true;
			}
		}
		
		return false;
	}
	
	void Awake() {
		// With thisGameObject off, SetAIObject must supply aiObject before Update reads
		// aiObject.TF.
		if(thisGameObject) SetAIObject (this.gameObject);
		
		if(Character.MoveControl == null)
			moveControl = GetComponent<ThirdPersonCharacter>();
		else
			moveControl = Character.MoveControl;
		
		SetDefault ();
	}

    void ResetCheckOnNavMesh() {
        countCheckOnNavMesh = 0;
        prevTimeForCheckOnNavMesh = 0f;
    }

    public bool ActiveCheckAgentOnNavmesh {
        set {m_ActiveCheckAgentOnNavmesh = value;} }

    void ReInitAI() {
        // Disabling and re-enabling the agent makes it initialise again, giving it another chance
        // to attach to the NavMesh.
        Agent.enabled = false;
        Agent.enabled = true;

        if (isLog)
            Debug.LogError("ReInitAI");
    }

    void CheckOnNavMesh() {
        if (!m_ActiveCheckAgentOnNavmesh) {
            ResetCheckOnNavMesh();
            return;
        }

        // Up to five failed re-initialisations are tried on consecutive frames. After that, one
        // retry is made each time 0.5 of accumulated delta time passes, and a success resets the
        // count. Turning the check off resets both counters.
        if (countCheckOnNavMesh<5) {
            bool nav = Agent.isOnNavMesh;
            if(!nav) {
                ReInitAI();
                if (!Agent.isOnNavMesh) {
                    ++countCheckOnNavMesh;
                }
            }
        }
        else if (prevTimeForCheckOnNavMesh >= 0.5f) {
            // reset prevTimeForCheckOnNavMesh
            prevTimeForCheckOnNavMesh = 0f;
            ReInitAI();
            if (Agent.isOnNavMesh) {
                countCheckOnNavMesh = 0;
            }
        }
        else {
            prevTimeForCheckOnNavMesh += TimeManager.TimeDeltaTime;
        }
    }
	
	void Prepare() {
	}
	
	public void SetAIObject(GameObject go) {
		if(go == null) return;
		
		aiObject = new DefaultComponents(go);
	}

	void Update() {

        CheckOnNavMesh();

        if (State != AIStateControl.NoActive) {
		
		bool moveStop = false, setTargEmpty = false, 
			ReachStop = false, setTargDynamible = false,
			setActive = false;
		
		moveControl.Parameters.DampAnim = 0f;
			
		bool haveTargetRotateObj = RotateTarget != null;
		
		// While a look target exists, the character turns in place toward it and all movement
		// states are skipped. Once the summed squared Euler-angle difference between target and
		// current rotation drops below curRotateEps, the look target is cleared and
		// IsLookTargetAsSignal fires after Move.
		if(lookTarget) {	
			if(lookTarget == null) {
				LookAtTarget(null);
				EditorDebugError.AnyError(GetType(),"LookTarget is null",false);
			}
			else {
				// lookAt target
				Vector3 enemyPos = lookTarget.position;
				Vector3 vyPos    = Character.TF.position;
				moveControl.Input.MoveDir.x = enemyPos.x - vyPos.x;
				moveControl.Input.MoveDir.z = enemyPos.z - vyPos.z;

				moveControl.Input.SetTypeLinearMove(TypeLinearMove.Idle);
				moveControl.PrepareToMove ();

				vyPos = moveControl.Input.TargetRotate.eulerAngles;
				enemyPos = moveControl.Input.CurRotate.eulerAngles;
				vyPos.x -= enemyPos.x;
				vyPos.y -= enemyPos.y;
				vyPos.z -= enemyPos.z;
			
				if(vyPos.x * vyPos.x + vyPos.y * vyPos.y + vyPos.z * vyPos.z < curRotateEps) {
					LookAtTarget(null);
					setTargDynamible = true;
					setActive	 = true;
				}
			}
		}
		// return if endRotateLookTarget
		
		// All checks
		
		else if(State == AIStateControl.Resumed) {
			moveControl.Input.SetTypeLinearMove(TypeMove);
			// The agent's desired velocity becomes the move input: the agent plans the path and
			// moveControl moves the character.
			moveControl.Input.MoveDir = Agent.desiredVelocity;
			
			// Calculate rotation
			if(haveTargetRotateObj) {
				moveControl.Input.RotDir = RotateTarget.position - aiObject.TF.position;
			}
			else
				moveControl.Input.RotDir = moveControl.Input.MoveDir;
			
			moveControl.Parameters.DisableRotation = moveControl.IsFallState;
			
			moveControl.PrepareToMove ();
			
			if(AITypeTarget == TypeAITarget.Dynamic) {
                if (target == null) {
                    setTargEmpty = setActive = true;
                }
                else {
				targPos = target.position;
				
				// With HackToOptimize above zero, the destination is refreshed only when the
				// target has moved more than that squared distance since the last refresh; 0.25
				// means more than 0.5 units.
				bool setAIDest = HackToOptimize > 0 ? (targPos.x - lastTargPos.x)*(targPos.x - lastTargPos.x) + 
					(targPos.y - lastTargPos.y)*(targPos.y - lastTargPos.y) + 
						(targPos.z - lastTargPos.z)*(targPos.z - lastTargPos.z) > HackToOptimize : true;
				
				if(setAIDest && Agent.isOnNavMesh) {
					Agent.SetDestination(targPos);
					lastTargPos = targPos;
				}
                }
			}

			// End checks run only on a valid, fully computed path, so a pending path request
			// cannot count as arrival.
			if (!setTargEmpty && Agent.pathStatus != UnityEngine.AI.NavMeshPathStatus.PathInvalid && Agent.hasPath && !Agent.pathPending) {
				// check target pos for deltaMove
				if(CheckForDeltaMove (Agent.pathEndPosition)) {
					// stop	
					setActive = moveStop = true;
				
				}
				// default checks
				else if 
					(Agent.remainingDistance <= StoppingDistance ) {
						setActive = moveStop = true;
				
				}
			}
		}
		
		// END MOVE
		
		else if(State == AIStateControl.ReachedTarget) {
			moveControl.Input.SetTypeLinearMove(TypeLinearMove.Idle);
			moveControl.Input.MoveDir = TransUtil.V3Zero;
			
			// Calculate rotation
			if(haveTargetRotateObj) {
				moveControl.Input.RotDir = RotateTarget.position - aiObject.TF.position;
			}
			
			moveControl.PrepareToMove ();
			
			// Hunter
			if(HuntTarget) {
				// While hunting, a dynamic target that moves beyond the hunt distance puts the AI
				// back into Resumed after this frame; in every other case the target is dropped.
				if(AITypeTarget == TypeAITarget.Dynamic && target != null) {
					Vector3 velDir = target.position;
					velDir.x -= moveControl.Input.CurPos.x;
					velDir.y -= moveControl.Input.CurPos.y;
					velDir.z -= moveControl.Input.CurPos.z;
					
					if(velDir.x*velDir.x + velDir.y*velDir.y + velDir.z*velDir.z 
						> SquareDistanceForHuntTarget) {
						
						ReachStop = setActive = true;
					}
				}
				else
					target = null;
			}
			else
				target = null;
		}
		
		// END STOPPED / RESUMED
		
		else if(State == AIStateControl.Stopped) {
			moveControl.Input.SetTypeLinearMove(TypeLinearMove.Idle);
			moveControl.Input.MoveDir.x = 0;
			moveControl.Input.MoveDir.y = 0;
			moveControl.Input.MoveDir.z = 0;

			// Calculate rotation
			if(haveTargetRotateObj) {
				moveControl.Input.RotDir = RotateTarget.position - aiObject.TF.position;
			}
			
			moveControl.PrepareToMove ();
		}
		
		// Move
		
		moveControl.Move ();

		// position control
		if(AITypeControl == TypeAITransformControl.NonePositionControl) {
			// The agent follows the character here, after moveControl.Move has moved it this
			// frame.
			UpdateAgentPosition(aiObject.TF.position);
		}

		// State changes are applied only after this frame's movement, in this order: look signal,
		// arrival, stop, resume.
		if(setActive) {
			
			// Rotate Look At Target
			if(setTargDynamible && IsLookTargetAsSignal != null) IsLookTargetAsSignal();
			
			// Reached target (stop AI)
			if(moveStop) ReachedEnd();
			
			// Stop
			if(setTargEmpty) Stop();
			
			// Hunt
			if(ReachStop) Move();
		}
		}
		else if(AITypeControl == TypeAITransformControl.NonePositionControl) {
			// Even while inactive, the agent is kept on the character's position.
			UpdateAgentPosition(aiObject.TF.position);
		}
	}

    /// <summary>
    /// Обновляет позицию агента.
    /// Используется если агент находится в состоянии вправления позиции персонажа.
    /// </summary>
    void UpdateAgentPosition(Vector3 curPos) {

		// Does nothing while the agent is off the NavMesh.
		if(!Agent.isOnNavMesh)
			return;

        // Obtain navmesh position
        Vector3 direction = Agent.nextPosition;
		direction.x = direction.x - (curPos.x);
		direction.y = direction.y - (curPos.y);
		direction.z = direction.z - (curPos.z);

        // If complete diff in position (distance) then Warp
        if (direction.x*direction.x + direction.y*direction.y +
					direction.z*direction.z > defaultWarpAI || 
						direction.y*direction.y > defaultWarpAIForHeight) {

            UnityEngine.AI.NavMeshHit _hit;
            if (UnityEngine.AI.NavMesh.SamplePosition(curPos, out _hit, 1000f, -1)) {
                Agent.Warp(_hit.position);
            }
        }
        // Else update
        else
            Agent.nextPosition = curPos;
    }
}
