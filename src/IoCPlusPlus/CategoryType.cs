namespace IoCPlusPlus
{
    /// <summary>
    /// Раздел панели магазина (верхние кнопки ContainerUI: оружие, машины, одежда)
    /// </summary>
    public enum CategoryType
    {
        Weapons,
        Cars,
        Clothes
    }
}
