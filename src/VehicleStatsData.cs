using System;

public class VehicleStatsData : TemplateData
{
    public VehicleStatsData(int id, IdentifierClass maxStats, IdentifierClass[] items)
        : base(id, maxStats, items)
    { }

    public string[] StatsName { get; set; }

    public override Stats[] ViewStats(IdentifierClass typeWI)
    {
        VehicleStatsInfo info = typeWI as VehicleStatsInfo;
        VehicleStatsInfo maxStats = MaxStats as VehicleStatsInfo;

        string[] names = StatsName;
        return new Stats[]
            {
                new Stats { Name = names[0], Value = maxStats.MaxHealth > 0f ? info.MaxHealth / maxStats.MaxHealth : 0f },
                new Stats { Name = names[1], Value = maxStats.MaxSpeed > 0f ? info.MaxSpeed / maxStats.MaxSpeed : 0f },
				new Stats { Name = names[2], Value = maxStats.MaxControl > 0f ? info.MaxControl / maxStats.MaxControl : 0f }
            };
    }
}

public class CarStatsData : VehicleStatsData
{
    public CarStatsData(int id, CarStatsInfo maxStats, params CarStatsInfo[] items)
        : base(id, maxStats, items)
    { }
}

public class MotoStatsData : VehicleStatsData
{
    public MotoStatsData(int id, MotoStatsInfo maxStats, params MotoStatsInfo[] items)
        : base(id, maxStats, items)
    { }
}

public class FlyStatsData : VehicleStatsData
{
    public FlyStatsData(int id, FlyStatsInfo maxStats, FlyStatsInfo[] items)
        : base(id, maxStats, items)
    { }
}

/// <summary>
/// Статистика транспорта
/// </summary>
public class VehicleStatsInfo : IdentifierClass
{
    /// <summary>
    /// Доступно в трафике (по умолчанию false)
    /// </summary>
    public bool UsedInTraffic = false;

    /// <summary>
    /// Максимальные показатели транспорта
    /// </summary>
    public float MaxHealth = 500.0f, MaxSpeed = 100.0f, MaxControl = 1.0f;

    /// <summary>
    /// Статистика транспорта
    /// </summary>
    /// <param name="health">Прочность</param>
    /// <param name="speed">Скорость</param>
    /// <param name="control">Управляемость</param>
    public VehicleStatsInfo(float health, float speed, float control)
        : this(health, speed, control, false, int.MinValue)
    { }

    /// <summary>
    /// Статистика транспорта
    /// </summary>
    /// <param name="health">Прочность</param>
    /// <param name="speed">Скорость</param>
    /// <param name="control">Управляемость</param>
    /// <param name="id">Идентификатор</param>
    public VehicleStatsInfo(float health, float speed, float control, int id)
        : this(health, speed, control, false, id)
    { }

    /// <summary>
    /// Статистика транспорта
    /// </summary>
    /// <param name="health">Прочность</param>
    /// <param name="speed">Скорость</param>
    /// <param name="control">Управляемость</param>
    /// <param name="usedInTraffic">Участвует в трафике</param>
    /// <param name="id">Идентификатор</param>
    public VehicleStatsInfo(float health, float speed, float control, bool usedInTraffic, int id)
    {
        ID = id;
        Type = int.MinValue;
        MaxHealth = health;
        MaxSpeed = speed;
        MaxControl = control;
        UsedInTraffic = usedInTraffic;
    }

    /// <summary>
    /// Статистика транспорта
    /// </summary>
    public VehicleStatsInfo()
        : this(100f, 100f, 0.5f, false, int.MinValue)
    { }
}

/// <summary>
/// Статистика машины
/// </summary>
public class CarStatsInfo : VehicleStatsInfo
{
    /// <summary>
    /// Статистика машины
    /// </summary>
    /// <param name="health">Прочность</param>
    /// <param name="speed">Скорость</param>
    /// <param name="control">Управляемость</param>
    /// <param name="usedInTraffic">Участвует в трафике</param>
    /// <param name="id">Идентификатор</param>
    public CarStatsInfo(float health, float speed, float control, bool usedInTraffic, int id = int.MinValue)
        : base(health, speed, control, usedInTraffic, id)
    { }
}

/// <summary>
/// Статистика мото
/// </summary>
public class MotoStatsInfo : VehicleStatsInfo
{
    /// <summary>
    /// Статистика мото
    /// </summary>
    /// <param name="health">Прочность</param>
    /// <param name="speed">Скорость</param>
    /// <param name="control">Управляемость</param>
    /// <param name="id">Идентификатор</param>
    public MotoStatsInfo(float health, float speed, float control, int id = int.MinValue)
        : base(health, speed, control, id)
    { }
}

/// <summary>
/// Статистика летающего транспорта
/// </summary>
public class FlyStatsInfo : VehicleStatsInfo
{
    /// <summary>
    /// Статистика летающего транспорта
    /// </summary>
    /// <param name="health">Прочность</param>
    /// <param name="speed">Скорость</param>
    /// <param name="control">Управляемость</param>
    /// <param name="id">Идентификатор</param>
    public FlyStatsInfo(float health, float speed, float control, int id = int.MinValue)
        : base(health, speed, control, id)
    { }
}
