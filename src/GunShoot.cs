/*
 * Supplies shot origins for the player's weapons through the ITransform point interface. Each
 * class wraps a default point, keeps that point's position and replaces its rotation. The rifle
 * point aims at the weapon controller's fake fire point. The sniper point switches to the active
 * camera during manual aim. The grenade point aims at the fake aim point and then tilts that
 * direction upward.
 */
using UnityEngine;

/// <summary>
/// Точка выстрела игрока, направленная на точку прицеливания.
/// </summary>
public class UserWeaponFirePoint : TransformBase {
	protected ITransform m_Default;

	public UserWeaponFirePoint(ITransform def) {
		m_Default = def;
	}

	protected Vector3 FakePoint {
		get {
			// When no PlayerController exists the target point is the world origin, so shots then
			// face toward (0,0,0).
			return MonoSingleton<PlayerController>.Can ? MonoSingleton<PlayerController>.I.ControlWeapon.FakeFirePoint : Vector3.zero;
		}
	}

	protected override void InnerGetInfo(out Vector3 pos, out Quaternion rot) {
		pos = m_Default.GetPoint ().position;
		// Only the direction is derived here; the position stays exactly on the default point.
		rot = Quaternion.LookRotation (FakePoint - pos);
	}

	protected override Transform GetPoint() {
		return m_Default.GetPoint ();
	}
}

/// <summary>
/// Точка выстрела снайперского оружия: при ручном прицеливании стреляет из активной камеры.
/// </summary>
public class UserSniperWeaponFirePoint : UserWeaponFirePoint {
	public UserSniperWeaponFirePoint(ITransform def) : base(def) {
	}

	bool IsManualAim {
		get {
			return MonoSingleton<PlayerController>.Can && MonoSingleton<PlayerController>.I.ControlWeapon.IsAimManual;
		}
	}

	protected override void InnerGetInfo(out Vector3 pos, out Quaternion rot) {
		// The aim flag is read once so the chosen point and the rotation branch cannot disagree
		// within a single call.
		bool isManualAim = IsManualAim;
		Transform point = InnerGetPoint (isManualAim);
		pos = point.position;
		if(isManualAim) {
			// In manual aim both position and rotation come from the camera, so the shot follows
			// the view exactly.
			rot = point.rotation;
		}
		else {
			rot = Quaternion.LookRotation (FakePoint - pos);
		}
	}

	Transform InnerGetPoint(bool isManualAim) {
		if(isManualAim) {
			return CameraUtillity.GetActiveCamera ().transform;
		}

		return m_Default.GetPoint ();
	}

	protected override Transform GetPoint() {
		// Returns the same point InnerGetInfo would use for the current aim mode.
		return InnerGetPoint (IsManualAim);
	}
}

/// <summary>
/// Точка броска гранаты игрока, приподнятая относительно точки прицеливания.
/// </summary>
public class UserGrenadeFirePoint : ITransform {
	ITransform m_Default;

	public UserGrenadeFirePoint(ITransform def) {
		m_Default = def;
	}

	void IPoint<Transform>.GetInfo(out Vector3 pos, out Quaternion rot, bool world) {
		pos = m_Default.GetPoint ().position;
		rot = Quaternion.LookRotation (MonoSingleton<PlayerController>.I.ControlWeapon.FakeAimPoint - pos);
		// Premultiplying applies a -30 degree turn about the controlled object's right axis in
		// world space, pitching the throw direction upward.
		Quaternion lift = Quaternion.AngleAxis (-30f, Player.CurrentObjectPlayerControl.right);
		rot = lift * rot;
	}

	Transform IPoint<Transform>.GetPoint() {
		return m_Default.GetPoint ();
	}
}
