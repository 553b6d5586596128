/// <summary>
/// Сохранить данные на устройстве
/// </summary>
public class SaveLoadApple : ILocalLoad<string, string>, ILocalSave<string>
{
    public SaveLoadApple() 
    {
        StaticData.EndSavePD -= Save;
        StaticData.EndSavePD += Save;
    }

    /// <summary>
    /// Deletion is stored as an empty string through Set, not as a removal.
    /// </summary>
    public void DeleteElement(string key)
    {
        Set(key, string.Empty);
    }

    private void Save()
    {
    }

    /// <summary>
    /// Returns null for any key; defaultValue is not used.
    /// </summary>
    public string Get(string key, string defaultValue)
    {
        return null;
    }

    public void Set(string key, string value)
    {
    }
}
