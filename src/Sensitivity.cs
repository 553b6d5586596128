/*
 * Hands its four FloatValue assets to LookSensitivity once per run, then removes itself. The
 * static flag stops later instances from registering the save records again.
 */
using UnityEngine;

public class Sensitivity : MonoBehaviour
{
	[SerializeField] FloatValue lookSensitivityX;
	[SerializeField] FloatValue lookSensitivityY;
	[SerializeField] FloatValue lookAttackSensitivityX;
	[SerializeField] FloatValue lookAttackSensitivityY;

	static bool m_IsInit = false;

	void Awake()
	{
		InitSensitivity();

		// Only this component is removed; the GameObject is kept.
		Destroy(this);
	}

	void InitSensitivity()
	{
		if (m_IsInit) return;
		LookSensitivity.Init(lookSensitivityX, lookSensitivityY, lookAttackSensitivityX, lookAttackSensitivityY);
		m_IsInit = true;
	}
}
