/// <summary>
/// Source of objects by integer ID; an object is returned by itself, without its ID.
/// </summary>
public interface IPoolByIntIDSimpleReturn<T> : ITryGetObjectByKey<int, T>, IInstanceGetObjectByKey<int, T>, IReturnObject<T>
{
}
