/*
 * Picks and maintains the player's auto-aim target. LayerMaskManager merges masks from registered
 * providers and a serialized default into one cached mask. PlayerCrosshair keeps a list of
 * registered candidate objects. FindNextTarget filters them by renderer visibility, life,
 * distance, view angle and presence inside the on-screen aim zone. It then orders the survivors by
 * screen distance within that zone and takes the nearest one with a clear line of sight from the
 * camera. Update drops the target when it dies, the player dies or falls, line of sight is lost,
 * or a knife or fists are held.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class LayerMaskManager {
	[SerializeField]
	MonoWrapLayerMask m_DefValue;

	LayerMask m_CacheLayer;
	List<Func<LayerMask>> m_Layer = new List<Func<LayerMask>> (20);
	bool isDirtyLayer = true;

	public static implicit operator int(LayerMaskManager get) {
		return get.GetLayerInt ();
	}

	public static implicit operator LayerMask(LayerMaskManager get) {
		return get.GetLayerMask ();
	}

	/// <summary>
	/// Providers are stored without duplicates, and any change marks the cached mask stale.
	/// </summary>
	public event Func<LayerMask> AddLayerMask {
		add {
			if(value != null) {
				if(!m_Layer.Contains (value)) {
					m_Layer.Add (value);
					isDirtyLayer = true;
				}
			}
		}
		remove {
			if(value != null) {
				if(m_Layer.Remove (value)) {
					isDirtyLayer = true;
				}
			}
		}
	}

	private LayerMask Get() {
		LayerMask resaultLayer;
		int value = 0;

		// Providers are invoked in reverse order and their masks ORed together; for example,
		// providers returning 1<<8 and 1<<9 give 768.
		for(int i = m_Layer.Count - 1; i >= 0; i--) {
			var action = m_Layer[i];
			if(action == null) {
				continue;
			}

			resaultLayer = m_Layer[i].Invoke ();
			value |= resaultLayer;
		}

		return new LayerMask {
			value = value
		};
	}

	public int GetLayerInt() {
		return GetLayerMask ();
	}

	/// <summary>
	/// The mask is rebuilt only after a provider is added or removed, so a provider whose result
	/// changes later is not re-read until then.
	/// </summary>
	public LayerMask GetLayerMask() {
		if(isDirtyLayer) {
			m_CacheLayer = Get ();
			m_CacheLayer |= m_DefValue;

			isDirtyLayer = false;
		}

		return m_CacheLayer;
	}
}

public class PlayerCrosshair : MonoSingleton<PlayerCrosshair> {
	public interface IObjectVisualInfo {
		ITotalBounds Bounds { get; }

		void GetRenderers(List<Renderer> rends);
	}

	[NonSerialized]
	public TargetCrosshair Crosshair;

	Camera MotionCamera;
	[SerializeField]
	MonoWrapVector2D m_MotionDirection;
	GameObject m_Target;

	ITransform m_TargetCamera;

	public readonly LayerMaskManager Layer;
	[HeaderAttribute ("Meshes:")]
	List<GameObject> m_PotentialTargets = new List<GameObject> (1000);

	[SerializeField]
	LayerMaskManager m_LayerManager = new LayerMaskManager ();

	[SerializeField]
	float m_MinDist = 1.5f;
	[SerializeField]
	float m_MaxDist = 100f;
	[SerializeField]
	float m_MinAngle = 0f;
	[SerializeField]
	float m_MaxAngle = 90f;

	[SerializeField]
	RectTransform m_AutoAimZone;

	ITransform m_ViewDirTarget;

	CharacterInfo player;

	MyFuncBool m_BlockAutoAim = new MyFuncBool (20);

	List<AimTargetInfo> m_ActualTargets = new List<AimTargetInfo> (100);

	[SerializeField]
	public bool CheckRaycast = true;

	public PlayerCrosshair() {
		// Layer refers to whichever manager instance m_LayerManager holds when the constructor
		// body runs.
		this.Layer = m_LayerManager;
	}

	public Transform TARGET {
		get {
			return m_Target == null ? null : m_Target.transform;
		}
	}

	public bool HAS_TARGET {
		get {
			return m_Target != null;
		}
	}

	public void SetTargetCamera(ITransform targetCam) {
		m_TargetCamera = targetCam;
	}

	protected override void OnAwake() {
		this.Crosshair = GetComponent<TargetCrosshair> ();
	}

	void Start() {
		player = MonoSingleton<PlayerController>.I.PlayerTarget;

		MotionCamera = CameraUtillity.GetMainCamera ();

		// Binds the aim zone rectangle to the main camera, which is then used to project target
		// bounds to screen points.
		m_RectangleControl.Set (m_AutoAimZone, MotionCamera);

		UserInterfaceCallback.ClickButtonVeh += DisableTarget;
	}

	protected override void Destroy() {
		UserInterfaceCallback.ClickButtonVeh -= DisableTarget;
	}

	void OnDisable() {
		DisableTarget ();
	}

#region Авто прицеливание.

	/// <summary>
	/// Устанавливает объект, задающий направление обзора.
	/// </summary>
	public void SetViewDirectionTarget(ITransform viewDirTarget) {
		m_ViewDirTarget = viewDirTarget;
	}

	Vector3 ViewDirection {
		get {
			return m_ViewDirTarget.GetPoint ().forward;
		}
	}

	public event Func<bool> BlockAutoAim {
		add {
			m_BlockAutoAim += value;
		}
		remove {
			m_BlockAutoAim -= value;
		}
	}

	void Update() {
		// While the player is in a vehicle the current target is left untouched.
		if(player.VehicleControl.CharInVehicle)
			return;

		if(m_Target == null) {
			DisableTarget ();
			return;
		}

		var targetLife = m_Target.GetComponent<ILifeControl> ();
		if(targetLife != null && !targetLife.Lived) {
			DisableTarget ();
		}
		
		if(!player.LifeControl.Lived || player.MoveControl.IsFallState) {
			DisableTarget ();
		}

		// m_Target is checked again because the steps above may already have cleared it.
		if(!GameController.Paused && player.LifeControl.Lived && m_Target != null && CheckRaycast) {
			if(!CheckPhysicsVisible(m_Target.transform)) {
				DisableTarget();
			}
		}

		#region [Отключает цель, если в руках холодное оружие]
		// Holding a melee weapon drops any target every frame, matching the refusal in
		// FindNextTarget.
		if(CheckIsMeleeWeapon()) {
			DisableTarget();
		}
		#endregion
	}

	bool CheckPhysicsVisible(Transform targ) {
		var cameraPosition = MotionCamera.transform.position;

		// Line of sight is measured to the "AimPoint" transform returned by FindAimTF; a target
		// without one counts as hidden.
		var aimPoint = targ.FindAimTF ("AimPoint");
		if(aimPoint != null) {
			RaycastHit hitted;
			var dir = aimPoint.position - cameraPosition;
			// The ray reaches 10% past the aim point; with the aim point 20 units away the ray is
			// 22 units long.
			bool hit = Physics.Raycast (cameraPosition, dir, out hitted, dir.magnitude * 1.1f, -402653184, QueryTriggerInteraction.Ignore);

			// Line of sight holds if nothing was hit or if the hit collider's transform is the
			// target itself.
			return !hit || hitted.transform == targ;
		}

		return false;
	}

	public void AddMesh(GameObject obj) {
		// Null or already registered objects are not added again.
		if(obj != null && !m_PotentialTargets.Contains (obj)) {
			m_PotentialTargets.Add (obj);
		}
	}

	public void RemoveMesh(GameObject obj) {
		if(obj != null) {
			m_PotentialTargets.Remove (obj);
		}
	}

	/// <summary>
	/// Reused buffer for renderer lookups; IsVisible clears it before each return so every call
	/// starts empty.
	/// </summary>
	List<Renderer> m_RenderersOfTarget = new List<Renderer> (20);

	/// <summary>
	/// Collects renderers from an IObjectVisualInfo child, or otherwise any child Renderer, and
	/// reports visible as soon as one is visible to some camera. The returned info keeps whichever
	/// source was used so its bounds can be projected later.
	/// </summary>
	bool IsVisible(GameObject target, out AimTargetInfo visualInfo) {
		var obj = target.GetComponentInChildren<IObjectVisualInfo> ();
		Renderer anyRenderer = null;
		if(obj == null) {
			anyRenderer = target.GetComponentInChildren<Renderer> ();
			if(anyRenderer == null) {
				visualInfo = default(AimTargetInfo);
				return false;
			}
			m_RenderersOfTarget.Add (anyRenderer);
		}
		else {
			obj.GetRenderers (m_RenderersOfTarget);
		}

		for(int i = m_RenderersOfTarget.Count - 1; i >= 0; i--) {
			var opt = m_RenderersOfTarget[i];
			if(opt == null) {
				continue;
			}

			if(opt.isVisible) {
				m_RenderersOfTarget.Clear ();
				visualInfo = new AimTargetInfo (m_RectangleControl, target, obj, anyRenderer);
				return true;
			}
		}

		m_RenderersOfTarget.Clear ();
		visualInfo = default(AimTargetInfo);
		return false;
	}

	bool CheckDistanceAndAngle(Vector3 dir) {
		// Squared lengths avoid a square root: with the defaults the squared distance must lie
		// between 2.25 and 10000, that is 1.5 to 100 units.
		float dist = dir.x * dir.x + dir.y * dir.y + dir.z * dir.z;
		if(dist < m_MinDist * m_MinDist || dist > m_MaxDist * m_MaxDist) {
			return false;
		}

		var viewDir = ViewDirection;
		// The angle in degrees between the direction and the view target's forward; the defaults
		// accept 0 to 90, the half-space in front.
		var angle = Vector3.Angle (dir, ViewDirection);
		if(angle < m_MinAngle || angle > m_MaxAngle) {
			return false;
		}

		return true;
	}

	/// <summary>
	/// Ищет цель. Возвращает успех.
	/// </summary>
	public bool FindNextTarget() {
		if(CheckIsMeleeWeapon()) {
			DisableTarget();
			return false;
		}

		m_ActualTargets.Clear ();

		GameObject target = null;

		Vector3 hostPosition = player.TF.position;

		// Iterating backwards lets destroyed entries be removed without skipping elements.
		for(int maxIndex = m_PotentialTargets.Count - 1; maxIndex >= 0; maxIndex--) {
			target = m_PotentialTargets[maxIndex];
			if(target == null) {
				m_PotentialTargets.RemoveAt (maxIndex);
				continue;
			}

			if(!target.activeInHierarchy) {
				continue;
			}

			AimTargetInfo objectTarget;
			if(!IsVisible (target, out objectTarget)) {
				continue;
			}

			var lifeControl = target.GetComponentInChildren<ILifeControl> ();
			if(lifeControl == null || !lifeControl.Lived) {
				continue;
			}

			Transform tr = target.transform;
			Vector3 dir = tr.position - hostPosition;
			if(!CheckDistanceAndAngle(dir)) {
				continue;
			}

			// When the projected center lies inside the aim zone this also stores its screen
			// distance for sorting.
			var active = objectTarget.ContainsPointRectangle ();
			if(!active) {
				continue;
			}

			m_ActualTargets.Add (objectTarget);
		}

		if(m_ActualTargets.Count > 1) {
			// Descending order puts the farthest first, so the reverse loop below tries the
			// closest first: distances 10, 40, 25 sort to 40, 25, 10, and 10 is checked first.
			m_ActualTargets.Sort (AimTargetInfo.ComparerSortDecrease);
		}

		m_Target = null;
		{
			for(int i = m_ActualTargets.Count - 1; i >= 0; i--) {
				// A closer candidate hidden behind geometry is skipped in favour of the next
				// closest one.
				if(!CheckPhysicsVisible (m_ActualTargets[i].Target.transform)) {
					continue;
				}

				m_Target = m_ActualTargets[i].Target;
				break;
			}
		}

		bool hasTarrget = m_Target != null;
		if(hasTarrget) {
			Crosshair.SetTarget (m_Target.transform);
		}
		else {
			DisableTarget ();
		}

		return hasTarrget;
	}
	
	private struct AimTargetInfo {
		public static readonly IComparer<AimTargetInfo> ComparerSortIncrease = new Comparer (1);
		public static readonly IComparer<AimTargetInfo> ComparerSortDecrease = new Comparer (-1);

		Inner m_RectangleControl;

		public GameObject Target;
		float m_Dist;
		int m_LastFrame;

		IObjectVisualInfo m_VisualInfo;
		Renderer m_AnyRenderer;

		public AimTargetInfo(Inner rectangleControl, GameObject target, IObjectVisualInfo visualInfo, Renderer anyRenderer) {
			this.Target = target;
			this.m_VisualInfo = visualInfo;
			this.m_AnyRenderer = anyRenderer;
			this.m_RectangleControl = rectangleControl;

			m_Dist = -1f;
			m_LastFrame = -1;
		}

		/// <summary>
		/// The distance is computed at most once per frame; a value stored by
		/// ContainsPointRectangle counts as computed for that frame.
		/// </summary>
		public float Distance {
			get {
				var lastFrame = Time.frameCount;
				if(lastFrame == m_LastFrame) {
					return m_Dist;
				}

				m_LastFrame = lastFrame;
				m_Dist = m_RectangleControl.GetDistance (BoundsCenterToScreenPoint ());

				return m_Dist;
			}
			private set {
				m_LastFrame = Time.frameCount;
				m_Dist = value;
			}
		}

		public bool ContainsPointRectangle() {
			float dist;
			Vector2 center = BoundsCenterToScreenPoint ();
			var resaultContains = m_RectangleControl.ContainsPointRectangle ((Vector3)center, out dist);

			if(resaultContains) {
				Distance = dist;
			}

			return resaultContains;
		}

		public Vector3 BoundsCenterToScreenPoint() {
			var center = BoundsCenter ();
			return m_RectangleControl.Cam.WorldToScreenPoint (center);
		}

		public Vector3 BoundsCenter() {
			if(m_VisualInfo == null) {
				return m_AnyRenderer.bounds.center;
			}

			return m_VisualInfo.Bounds.VisualBounds.center;
		}

		struct Comparer : IComparer<AimTargetInfo>{
			int m_OrderSort;

			public Comparer(int orderSort) {
				m_OrderSort = orderSort;
			}

			int IComparer<AimTargetInfo>.Compare(AimTargetInfo x, AimTargetInfo y) {
				var dist = x.Distance - y.Distance;

				// Differences under 0.00001 count as equal.
				if(dist > -0.00001f && dist < 0.00001f) {
					return 0;
				}

				// m_OrderSort flips the sign, so the -1 comparer sorts by decreasing distance.
				return (dist > 0 ? 1 : -1) * m_OrderSort;
			}
		}
	}

	class Inner {
		public RectTransform Rect;
		public Camera Cam;

		public Inner() {
		}

		public Inner(RectTransform rect, Camera cam) {
			Set (rect, cam);
		}

		public void Set(RectTransform rect, Camera cam) {
			this.Rect = rect;
			this.Cam = cam;
		}

		public float GetDistance(Vector3 screenPos) {
			var dist = -1f;
			ContainsPointRectangle (screenPos, out dist);

			return dist;
		}

		/// <summary>
		/// The screen point takes the rect's z before measuring, so the distance is its planar
		/// offset from the rect's position; points outside give -1.
		/// </summary>
		public bool ContainsPointRectangle(Vector3 screenPos, out float distance) {
			screenPos.z = this.Rect.position.z;
			var resault = ContainsPointRectangle (screenPos);

			if(resault) {
				distance = (this.Rect.position - screenPos).magnitude;
			}
			else {
				distance = -1f;
			}

			return resault;
		}

		public bool ContainsPointRectangle(Vector3 screenPos) {
			// A null camera makes Unity test the rectangle as on a Screen Space Overlay canvas.
			return RectTransformUtility.RectangleContainsScreenPoint (Rect, screenPos, null);
		}
	}

	Inner m_RectangleControl = new Inner();

	public void DisableTarget() {
		ManualDisable ();
	}

	void ManualDisable() {
		m_Target = null;

		Crosshair.SetTarget(null);
	}

	bool CheckIsMeleeWeapon() {
		WeaponsSubTypes typeWeapon = (WeaponsSubTypes)player.Inventory.Weapons.CurrentSubTypeWeapon;

		// Knife and fists count as melee, which blocks auto-aim.
		return typeWeapon == WeaponsSubTypes.KNIFE || typeWeapon == WeaponsSubTypes.FISTS;
	}
#endregion
}
