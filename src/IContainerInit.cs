/// <summary>
/// Initializes an object with a container of type T.
/// </summary>
public interface IContainerInit<T>
{
   void InitContainer(T container);
}
