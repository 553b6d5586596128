/*
 * Minimap settings: icon display priority, icon animation style and map shape.
 */
using UnityEngine;
using UnityEngine.UI;
using Maps;

namespace Maps
{ 
    public enum PriorityMapIcon
    { 
        /// <summary>
        /// Priorities grow by factors of ten, so Mission ranks highest in a numeric comparison.
        /// </summary>
        Default = 0,
        Medium = 100,
        High = 1000,
        Mission = 10000
    }
    //АНИМАЦИЯ ДЛЯ ИКОНКИ
    public enum ImageAnimation
    {
        None,
        SwapSprite,
        SwapColor
    }
    public enum TypeMiniMap
    { 
        Circle,
        Quad
    }
}
