/*
 * Serializable tutorial step with the highlighted element, its animation type, a byte subtype and
 * the RuEn text array.
 */
using UnityEngine;
using System;

[Serializable]
public struct TutorialStep
{
    public TutorialElement HighlightedElement;
    public AnimationsInCanvas.TypeAnimation ElementAnimationType;
    public byte SubType;
    public string[] RuEn;
}
