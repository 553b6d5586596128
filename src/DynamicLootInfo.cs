/// <summary>
/// Holds loot entries (type, count, key, prefab) in an array whose slots the constructor leaves
/// null.
/// </summary>
public class DynamicLootInfo
{
	public class Data
	{
		public TypeResource Type;
		public int Count;
		public Keys Key;
		public UnityEngine.GameObject Prefab;
		public Data() : base() {}
	}
	public Data[] LootData;
	public DynamicLootInfo(int countElems) : base()
	{
		LootData = new Data[countElems];
	}
}
