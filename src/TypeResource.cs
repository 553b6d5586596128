using UnityEngine;

public enum TypeResource
{
    Vehicle,//машины и мотоциклы вместе модели, гейм, колеса и двери тоже тут
    Weapon,//все виды оружия и патроны тут
    Kit, // аптечки и броники + здоровье + число
    Misc//все остальное +доп.части игровые для предметов из Vehicle или Character
}
