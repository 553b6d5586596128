/*
 * Applies a position rule and a rotation rule to every value written to a target station that a
 * subclass supplies, while reads pass through unchanged. Both rules start as identity functions.
 * SetRules swaps them, and a null argument restores identity for that rule alone. Reading back
 * therefore returns the stored, already transformed value and not the value that was passed in.
 */
using System;
using UnityEngine;

public abstract class StationingWithRules : IStation
{
	Func<Vector3, Vector3> m_RulePosition;
	Func<Quaternion, Quaternion> m_RuleRotation;
	Func<Vector3, Vector3> m_DefaultRulePosition;
	Func<Quaternion, Quaternion> m_DefaultRuleRotation;

	protected abstract IStation TargetForRule { get; }

	public StationingWithRules()
	{
		// The defaults are kept so SetRules can restore them; without them, a null argument would
		// leave a null rule that every setter calls.
		m_DefaultRulePosition = (v) => v;
		m_DefaultRuleRotation = (r) => r;
		m_RulePosition = m_DefaultRulePosition;
		m_RuleRotation = m_DefaultRuleRotation;
	}


	/// <summary>
	/// The two rules run independently, so a position rule never sees the rotation that is being
	/// written with it.
	/// </summary>
	public void SetPositionAndRotation(Vector3 pos, Quaternion rot) => TargetForRule.SetPositionAndRotation(m_RulePosition(pos), m_RuleRotation(rot));
	public void GetPositionAndRotation(out Vector3 pos, out Quaternion rot) => TargetForRule.GetPositionAndRotation(out pos, out rot);
	public void SetLocalPositionAndRotation(Vector3 pos, Quaternion rot) => TargetForRule.SetLocalPositionAndRotation(m_RulePosition(pos), m_RuleRotation(rot));
	public void GetLocalPositionAndRotation(out Vector3 pos, out Quaternion rot) => TargetForRule.GetLocalPositionAndRotation(out pos, out rot);

	public Vector3 localPosition
	{
		get => TargetForRule.localPosition;
		set => TargetForRule.localPosition = m_RulePosition(value);
	}

	public Quaternion localRotation
	{
		get => TargetForRule.localRotation;
		set => TargetForRule.localRotation = m_RuleRotation(value);
	}

	public Vector3 position
	{
		get => TargetForRule.position;
		set => TargetForRule.position = m_RulePosition(value);
	}

	public Quaternion rotation
	{
		get => TargetForRule.rotation;
		set => TargetForRule.rotation = m_RuleRotation(value);
	}

	public Vector3 forward
	{
		get => TargetForRule.forward;
		set => TargetForRule.forward = m_RuleRotation(Quaternion.LookRotation(value)) * Vector3.forward;
	}

	/// <summary>
	/// Задать функции для обработки данных перед запись в позиции/ротации целевого объекта.
	/// Для сброса функций на дефолтные нужно передать null в аргумент. 
	/// Дефолтные функции возвращают значения по указанным типам аргументов.
	/// </summary>
	public void SetRules(Func<Vector3, Vector3> rulePos, Func<Quaternion, Quaternion> ruleRot)
	{
		if (rulePos == null)
			rulePos = m_DefaultRulePosition;


		m_RulePosition = rulePos;

		if (ruleRot == null)
			ruleRot = m_DefaultRuleRotation;


		m_RuleRotation = ruleRot;
	}
}
