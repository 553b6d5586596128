/*
 * Places a loot box gift's StationTarget object at a given pose, and reports its bounds for
 * physics with null for the station part.
 */
using UnityEngine;

public class LootBoxWrapper : DefaultGameObjectGift
{
	public DynamicLootInfo LootInfo;
	public ITotalBounds Bounds;
	public LootBoxWrapper() : base() {}
	public void Set(GameObject target, Transform stationTarget)
	{
		// StationTarget is assigned first because SetPosAndRot moves that object.
		StationTarget = target;
		SetPosAndRot(stationTarget.position, stationTarget.rotation);
	}
	public void SetPosAndRot(Vector3 pos, Quaternion rot)
	{
		Transform _t = StationTarget.transform;
		_t.position = pos;
		_t.rotation = rot;
	}
	public override BoundsAndStation PhysicsInfo
	{
		get
		{
			return new BoundsAndStation(Bounds, null);
		}
	}
}
