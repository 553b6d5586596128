/// <summary>
/// Factory that creates elements by ID with a bool result and lists the IDs it offers.
/// </summary>
public interface IFactoryElementByID<T1,T2>
{
    bool CreateElement(T1 id,out T2 elem);

    void GetIds(out T1[] ids);
}
