/// <summary>
/// Armor contract that exposes armor points as a FloatValue and can set them to maximum, minimum or
/// a given value.
/// </summary>
public interface IArmor
{
    FloatValue ArmorPoints { get; }

    void SetMaxArmor();

    void SetMinArmor();

    void SetValueArmor(float value);
}
