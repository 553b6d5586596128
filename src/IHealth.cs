/// <summary>
/// Health contract that exposes health points as a FloatValue and can set them to maximum, minimum
/// or a given value.
/// </summary>
public interface IHealth
{
    FloatValue HealthPoints { get; }

    void SetMaxHealth();

    void SetMinHealth();

    void SetValueHealth(float value);
}
