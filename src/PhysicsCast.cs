using UnityEngine;

//Таблица
/*
Тип приведения   и      Способ приведения и его функция
                |Overlap        | Cast          |
_________________________________________________
Box             | OverlapBox    | BoxCast       |  
_________________________________________________
Sphere          | OverlapSphere | SphereCast    |
_________________________________________________
Capsule         | OverlapCapsule| CapsuleCast   |
_________________________________________________
Ray             | Нет           | Raycast       |
_________________________________________________
*/
public enum PhysicsCast
{
    Ray,
    Box,
    Sphere,
    Capsule
}

public enum PhysicsCountCast
{
    One,
    All
}

public enum PhysicsOverlap
{
    Box,
    Sphere,
    Capsule
}
