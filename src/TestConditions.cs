/*
 * Checks condition predicates from ConditionsController. Each check fetches the predicate for a
 * ConditionType and tests it with an inspector value. On success, it passes
 * ConditionsController.Action a Caller whose name reports the result.
 */
using UnityEngine;

public class TestConditions : MonoBehaviour
{
	[Header("Test parameters:")]
	public int GunAvailableTest;
	public int MissionsNumberTest;

	private System.Predicate<int> Conditions;
	private ConditionType conditionType;

	public ConditionType CondType
	{
		get
		{
			return conditionType;
		}
		set
		{
			conditionType = value;
			// Setting the type refetches the predicate and evaluates it at once through
			// SetCondition.
			Conditions = ConditionsController.Instance.GetCondition(value);
			SetCondition();
		}
	}

	void Start()
	{
	}

	void ChangeCondition()
	{
		CondType = conditionType;
	}

	void SetCondition()
	{
		switch (conditionType)
		{
		case ConditionType.MONEY:
			break;
		case ConditionType.GUN_AVAILABLE:
			// GUN_AVAILABLE is tested with 0; MONEY does nothing here and is tested only by
			// CheckMoney.
			if (Conditions(0))
			{
				Caller caller = new Caller("Y", 0);
				ConditionsController.Instance.Action(caller);
			}
			break;
		}
	}

	void CheckMoney(int money)
	{
		// Uses whichever predicate was stored last, so it assumes CondType was set to MONEY.
		if (Conditions(money))
		{
			Caller caller = new Caller("X", 0);
			ConditionsController.Instance.Action(caller);
		}
	}

	void AddCallerToList(string name)
	{
		Caller caller = new Caller(name, 0);
		ConditionsController.Instance.Action(caller);
	}

	void CheckGunAvailableTest()
	{
		Conditions = ConditionsController.Instance.GetCondition(ConditionType.GUN_AVAILABLE);
		if (Conditions(GunAvailableTest))
		{
			// Example: GunAvailableTest 3 passing produces a caller named "Gun N3 -> OK!".
			AddCallerToList("Gun N" + GunAvailableTest + " -> OK!");
		}
	}

	void CheckGunAndAmmoAvailableTest()
	{
		Conditions = ConditionsController.Instance.GetCondition(ConditionType.HAS_GUN_AND_AMMO);
		if (Conditions(GunAvailableTest))
		{
			AddCallerToList("Gun & ammo N" + GunAvailableTest + " -> OK!");
		}
	}

	void CheckMissionsCompleteTest()
	{
		Conditions = ConditionsController.Instance.GetCondition(ConditionType.CURRENT_NUMBER_MISSION_COMPLETE);
		if (Conditions(MissionsNumberTest))
		{
			AddCallerToList("Missions N" + MissionsNumberTest + " -> OK!");
		}
	}

	void CheckNumberOfMissionsTest()
	{
		// Tests the same CURRENT_NUMBER_MISSION_COMPLETE predicate as CheckMissionsCompleteTest.
		Conditions = ConditionsController.Instance.GetCondition(ConditionType.CURRENT_NUMBER_MISSION_COMPLETE);
		if (Conditions(MissionsNumberTest))
		{
			AddCallerToList("Missions N" + MissionsNumberTest + " -> OK!");
		}
	}
}
