/// <summary>
/// An object family that also carries an integer ID fixed at construction and exposed again as
/// TYPE.
/// </summary>
public abstract class ImprovedObjectsFamily<T> : ObjectsFamily<T>, IType
{
	public readonly int ID;

	public ImprovedObjectsFamily(int type, IPoolByIntIDSimpleReturn<T> ObjectModule, int capacity = 5) : base(ObjectModule, capacity)
	{
		ID = type;
	}
	public int TYPE => ID;
}
