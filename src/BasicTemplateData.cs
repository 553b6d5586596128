/*
 * Abstract catalogue contract: ID list, typed lookups by ID, prefabs by Keys or by id and type,
 * and stats by ID.
 */
using UnityEngine;

// basic Template
public abstract class BasicTemplateData {
	public abstract int[] DataKeys { get; }

	public abstract T GetInfo<T>(int ID) where T : IdentifierClass;

	public abstract T GetData<T>(int ID) where T : IdentifierClass;

	public abstract GameObject GetPrefab(Keys key);

	public abstract GameObject GetPrefab(int id, int type);

	public abstract Stats[] ViewStats(int ID);
}
