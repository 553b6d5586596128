/// <summary>
/// Source of objects: Get returns one (or null), TryGet reports whether it succeeded.
/// </summary>
public interface IGetObject<T> : ITryGetObject<T>, IInstanceGetObject<T>
{
}
