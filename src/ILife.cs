/// <summary>
/// Объект с жизнью: жив ли он; здоровье и броню можно задать (NaN - оставить как есть)
/// </summary>
public interface ILife
{
    bool Lived { get; }

    void SetHealth(float value = float.NaN, float min = float.NaN, float max = float.NaN);

    void SetArmor(float value = float.NaN, float min = float.NaN, float max = float.NaN);
}
