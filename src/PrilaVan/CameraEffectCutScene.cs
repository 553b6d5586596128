/*
 * Plays a camera cutscene along a list of control points, driven by TimerController delays and
 * per-frame updates. Start schedules StartCutScene after m_Delay when m_IsStart is set.
 * StartCutScene swaps to the cutscene camera, blocks player attacks and hands the player to AI,
 * then walks the points one by one. Each point waits its own Delay, snaps or parents the camera,
 * then eases toward it for Commit seconds before its OnEnd fires and the next point is taken. Past
 * the last point, or on skip, CallEnd restores the player and cameras and raises PreEndEvent, then
 * EndEvent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PrilaVan
{
	public class CameraEffectCutScene : MonoBehaviour, ICutsceneEvents, IEmptyActionEvents
	{

		[SerializeField]
		private float m_Delay;

		[Tooltip("False may be not an option, think what are you doing")]
		[SerializeField]
		private bool m_IsStart = true;

		[SerializeField]
		private float m_GeneralSpeedBoost = 5f;

		[SerializeField]
		private bool m_KickInVehicle = true;

		[SerializeField]
		private bool m_IsHidePlayer;

		[SerializeField]
		private Camera m_MainCamera;

		[SerializeField]
		private Camera m_CutSceneCamera;

		[SerializeField]
		private List<CameraControlPoint> m_ControlPoints;

		/// <summary>
		/// Set once a point's delay has elapsed; ManualUpdate moves the camera and counts time only
		/// while it is true.
		/// </summary>
		private bool m_IsCameraMove;

		/// <summary>
		/// Set by SkipCutscene so that a point timer still pending in TimerController does not
		/// resume movement after the cutscene has ended.
		/// </summary>
		private bool m_IsSkipped;

		private Transform m_CameraTF;

		/// <summary>
		/// Divides the random unit-sphere offset, so each shaking frame nudges the camera by 1/15
		/// of a unit.
		/// </summary>
		private float shakeSpeed = 15f;

		private float m_Timer;

		/// <summary>
		/// Index of the point SetNextPoint takes next; once it reaches the list count the cutscene
		/// ends.
		/// </summary>
		private int indexNextPoint;

		private CameraControlPoint curPoint;

		/// <summary>
		/// Camera parent captured at start; points without Follow, and the end of the cutscene, put
		/// the camera back under it.
		/// </summary>
		private Transform OldParent;

		private Action actionForNextPoint;

		public bool KickInVehicle
		{
			get
			{
				return this.m_KickInVehicle;
			}
		}

		public event Action StartEvent;

		public event Action SkipEvent;

		public event Action EndEvent;

		public event Action PreEndEvent;

		private void CallEnd()
		{
			// Restores the player and cameras before the events fire, so handlers already see the
			// normal view.
			this.Vinesti_Naxer_Otsuda2();

			if (PreEndEvent != null)
            {
				this.PreEndEvent();
            }

			if (EndEvent != null)
            {
				this.EndEvent();
            }
		}

		private void CallSkip()
		{
			if (SkipEvent != null)
            {
				this.SkipEvent();
            } 
		}

		private void CallStart()
		{
			this.Vinesti_Naxer_Otsuda();

			if (StartEvent != null)
            {
				this.StartEvent();  
            } 
		}

		private bool BlockAttack()
		{
			return true;
		}


		private void Vinesti_Naxer_Otsuda()
		{
			// Removing before adding keeps exactly one SkipCutscene handler even if the cutscene
			// starts again.
			UserInterfaceCallback.SkipCutscene -= SkipCutscene;
			UserInterfaceCallback.SkipCutscene += SkipCutscene;


			var player = PlayerController.I;
			player.ControlWeapon.BlockAttack += BlockAttack;
			player.PlayerTarget.AI.Active(true);
			if (m_IsHidePlayer)
			{
                player.PlayerTarget.GO.SetActive(false);
			}
			m_CameraTF = m_CutSceneCamera.transform;
			OldParent = m_CameraTF.parent;

			// A managing AbstractCamera, when present, is switched with TurnOn/TurnOff; otherwise
			// the raw Camera components are enabled or disabled. The main camera is turned off
			// through its manager only when the cutscene camera had no manager.
			var manage = CameraUtillity.GetManageCutSceneCamera();
			bool hasManageCutSceneCamera = (manage as AbstractCamera) != null;
			if (hasManageCutSceneCamera) 
			{
				(manage as AbstractCamera).TurnOn ();
			} else
			{
				m_CutSceneCamera.enabled = true;
			}

			var manageMain = CameraUtillity.GetManageMainCamera();
			if (manageMain as AbstractCamera != null)
            {
				if (!hasManageCutSceneCamera)
				{
					(manageMain as AbstractCamera).TurnOff ();
				}
            } else
            {
				this.m_MainCamera.enabled = false;
			}
		}

		private void Vinesti_Naxer_Otsuda2()
		{
			UserInterfaceCallback.SkipCutscene -= SkipCutscene;

			var player = PlayerController.I;
			player.ControlWeapon.BlockAttack -= BlockAttack;
			player.PlayerTarget.AI.Active(false);
			if (m_IsHidePlayer)
			{
				player.PlayerTarget.GO.SetActive(true);
			}
			// Undoes any Follow parenting left by the last point.
			m_CameraTF.SetParent(OldParent);

			var manage = CameraUtillity.GetManageMainCamera();
			bool hasManageMainCamera = (manage as AbstractCamera) != null;
			if (hasManageMainCamera)
			{
				(manage as AbstractCamera).TurnOn ();
			} else
			{
				this.m_MainCamera.enabled = true;
			}

			var manageCutScene = CameraUtillity.GetManageCutSceneCamera();
			if (manageCutScene as AbstractCamera != null)
			{
				if (!hasManageMainCamera)
				{
					(manageCutScene as AbstractCamera).TurnOff ();
				}
			} else
			{
				this.m_CutSceneCamera.enabled = false;
			}
		}

		private void InitKostil()
        {
           
        }

		private void OnSetNextPoint()
		{
			if (this.m_IsSkipped)
			{
				return;
			}
			this.m_IsCameraMove = true;
			this.SetCameraFromPointData(curPoint);
		}

		private void SetCameraFromPointData(CameraControlPoint point)
		{	
			// Precisely snaps the camera: position from Position, then it faces Target if there is
			// one, else it copies Position's rotation.
			if (point.Precisely) {
				if (point.Position != null) {
					m_CameraTF.position = point.Position.position;
				}

				if (point.Target != null) {
					m_CameraTF.LookAt (point.Target.position);
				} else if (point.Position != null){
					m_CameraTF.rotation = point.Position.rotation;
				}
			}

			// Follow attaches the camera to Position at zero local offset so it moves with it,
			// which needs Position to be set.
			if (point.Follow) {
				this.m_CameraTF.SetParent (point.Position);
				this.m_CameraTF.localPosition = Vector3.zero;
				this.m_CameraTF.rotation = point.Position.rotation;
			} else {
				this.m_CameraTF.SetParent (OldParent);
			}
		}

		private void SetPoint(CameraControlPoint point)
		{
			this.DelayFromPoint(point, actionForNextPoint);
		}

		private void SetNextPoint()
		{
			this.m_IsCameraMove = false;
			this.m_Timer = 0f;

			// Reaching the end triggers CallEnd; otherwise the post-increment reads the current
			// index and advances it, e.g. 0 yields point 0 and leaves 1.
			if (this.indexNextPoint >= this.m_ControlPoints.Count)
			{
				this.CallEnd();
			}
			else
			{
				var nextIndex = this.indexNextPoint++;
				this.curPoint = this.m_ControlPoints[nextIndex];

				this.SetPoint(this.curPoint);
			}
		}

		private void StartCutScene()
		{
			this.m_IsSkipped = false;
			this.CallStart();
			this.SetNextPoint();
		}

		public void SkipCutscene()
		{
			this.m_IsSkipped = true;
			this.m_IsCameraMove = false;
			this.CallSkip();
			this.CallEnd();
		}

		public void EndCutscene()
		{
			this.CallEnd();
		}

		private void DelayFromPoint(CameraControlPoint point, Action action)
		{
			Delay (point.Delay, point.UnscaleTime, action);
		}

		private void Delay(float time, bool unscaleTime = false, Action action = null)
		{
			TimerController.I.AddTimer (time, action, unscaleTime);	
		}

		private void Awake()
		{
			// Cached once so every point reuses the same delegate for its timer.
			actionForNextPoint = OnSetNextPoint;
		}

		private void Start()
		{
			if (m_MainCamera == null) {
				m_MainCamera = CameraUtillity.GetMainCamera ();
			}

			if (m_CutSceneCamera == null) {
				m_CutSceneCamera = CameraUtillity.GetCutSceneCamera ();
			}

			// With m_IsStart false nothing starts until ForceStart, which sets it and reruns
			// Start.
			if (m_IsStart) {
				Delay (m_Delay, false, StartCutScene);
			}
		}

		public void ForceStart()
		{
			if (!m_IsStart)
            {
				m_IsStart = true;
				this.Start();
			}
		}

		public void SetAutomaticStart()
        {
			m_IsStart = true;
		}


		private void EndEffect()
		{
			this.curPoint.OnEnd.Invoke();
			this.SetNextPoint();
		}

		private void Update()
		{
			this.ManualUpdate(Time.deltaTime);

		}

		private void ManualUpdate(float timeDelta)
		{
			// curPoint and m_CameraTF are only set by a started cutscene; m_IsCameraMove guards
			// their use.
			if (this.m_ControlPoints.Count > 0 && this.m_IsCameraMove)
			{
				// A Commit of zero or less skips the easing; the timer check below then ends the
				// point on the first moving frame.
				if (this.curPoint.Commit > 0f)
				{
					if (this.curPoint.Shake)
					{
						this.m_CameraTF.localPosition = this.m_CameraTF.localPosition + UnityEngine.Random.onUnitSphere / this.shakeSpeed;
					}
					// Blend factor example: m_Timer 0.5 and Commit 2 give 0.25, and Speed 2
					// doubles it to 0.5. A TimeManager frame time of 0.02 times boost 5 then
					// scales it to 0.05, so the camera covers 5% of the remaining gap this frame,
					// and that step grows as the point's time runs on.
					float num = this.m_Timer / this.curPoint.Commit;
					if (Math.Abs(this.curPoint.Speed) > 0f)
					{
						num *= Math.Abs(this.curPoint.Speed);
					}
					num *= TimeManager.TimeDeltaTime * this.m_GeneralSpeedBoost;
					Vector3 vector = Vector3.Lerp(this.m_CameraTF.position, this.curPoint.Position.position, num);
					this.m_CameraTF.position = vector;
					this.m_CameraTF.rotation = Quaternion.Slerp(this.m_CameraTF.rotation, (this.curPoint.Target == null) ? this.curPoint.Position.rotation : Quaternion.LookRotation(this.curPoint.Target.position - vector, this.m_CameraTF.up), num);
				}
				// The timer advances by the Update frame time, not TimeManager's. Ending hands
				// over to EndEffect, which fires OnEnd and takes the next point.
				this.m_Timer += timeDelta;
				if (this.m_Timer >= this.curPoint.Commit)
				{
					this.EndEffect();
				}
			}
		}
	}
}
