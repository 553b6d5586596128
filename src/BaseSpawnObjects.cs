using UnityEngine;
using System.Collections.Generic;

public class BaseSpawnObjects<T1, T2>
{
    [HideInInspector]
    public Transform Target;
    public int MaxObjects = 10;
    public float MinRadiusSpawn = 30f; // 30 Метров от игрока появляются, если больше становится слишком много... Начинает скорость съедать....
    public float MaxRadiusSpawn = 40f; // 40 Метров
    public float RadiusDespawn = 85f; // 85 метров
    public float DespawnTime = 1f; // Время удаления себя если флаг подключён
    public float SpawnTime = 10f; // Время появления нового объекта

    public bool IsSpawningOnDistance = true; // Состояние вкл выкл машины
    public bool IsDespawningOnDistance = true; // Состояние вкл выкл удаления машины самому

    public float spawnTimer; // Таймер по спавну машин
    public bool IsMultiTimer = true; // Основное значение, считать спавнтаймер по каждой точке или по всем архиважно
    public float despawnTimer = 1f; // Таймер по удалению машин

    public int OptimizeCountPossiblePoints = 20; // Оптимизация возможных точек

    #region SquareDistance
    public float sqrLowDist;
    public float sqrHighDist;
    public float sqrDespawnDist; // Радиус в котором будут удалятся объекты
    public float invSqrDespawnDist;
    #endregion

    #region Variables
    public int countPossiblePoints; // Количество доступных точек
    public List<T2> possiblePoints = new List<T2>(); // Возможные точки для спавна машин
    public int objsMax; // Максимальное значение объектов
    public List<T1> ActiveObjs = new List<T1>(); // Активные объекты
    public int countActiveObjs; // Количество активных объектов
    public List<T1> DeactiveObjs = new List<T1>(); // Деактивированные объекты, для будущего использования
    public int countDeactiveObjs; // Количество Деактивированных объектов
    #endregion

    #region Temps
    public T1 t_obj;
    public Vector3 tmpV3, prevTargPos, targetPos;
    #endregion
}
