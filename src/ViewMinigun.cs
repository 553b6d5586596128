/*
 * Spins the barrels and drives the audio source from one shared RotatingParams object; callers
 * change its fields through the getter, then assign the property to apply one frame of rotation
 * and sound.
 */
using UnityEngine;

public class RotatingParams
{
	public float NormalizedSpeed;

	public bool IsFire;
}

public class ViewMinigun : ViewGun, IviewFireArmMinigun, IViewFireArm
{
	[SerializeField]
	private Transform m_Barrels;

	[SerializeField]
	private float m_MaxSpeed = 3f;

	private Vector3 m_Rotating = default(Vector3);

	private RotatingParams m_RotatingParams = new RotatingParams();

	public RotatingParams MinigunRotatingParams
	{
		get { return m_RotatingParams; }
		// The assigned value is not stored; assigning only applies the current fields, so each
		// assignment advances the barrels by one frame.
		set { ChangeVisualAndSound(); }
	}

	[ContextMenu("ADD AMMO")]
	private void addAmmo()
	{
		MonoSingleton<PlayerController>.I.ControlWeapon.AddAmmo(WeaponsKinds.M134, 2000, false);
	}

	private void ChangeVisualAndSound()
	{
		if (m_RotatingParams.NormalizedSpeed == 0f)
		{
			AS.Stop();
			return;
		}
		m_Rotating.z += m_MaxSpeed * TimeManager.TimeDeltaTime * m_RotatingParams.NormalizedSpeed;
		m_Barrels.localRotation = Quaternion.Euler(m_Rotating);
		if (settings.Audio)
		{
			if (m_RotatingParams.NormalizedSpeed != 1f)
			{
				// E.g. speed 0.5 gives pitch 0.75 and volume 0.1; at exactly 1 the previous pitch
				// and volume stay.
				AS.pitch = 0.5f + m_RotatingParams.NormalizedSpeed * 0.5f;
				AS.volume = m_RotatingParams.NormalizedSpeed / 5f;
			}
			if (m_RotatingParams.IsFire && m_RotatingParams.NormalizedSpeed == 1f && AS.clip != AC_Shot)
			{
				AS.clip = AC_Shot;
			}
			if ((m_RotatingParams.NormalizedSpeed < 1f || !m_RotatingParams.IsFire) && AS.clip != AC_Empty)
			{
				AS.clip = AC_Empty;
			}
			if (!AS.isPlaying)
			{
				AS.Play();
			}
		}
	}

	public void PlayReload()
	{
		if (settings.Audio)
		{
			AS.PlayOneShot(AC_Reload);
		}
	}

	public void PlayShot()
	{
		Fire.SetActive(settings.Fire);
	}
}
