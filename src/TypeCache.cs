/*
 * Caching moments: never, in the editor, on Awake, on Start, or around the first frame.
 */
using UnityEngine;

public enum TypeCache
{
    NotCache,
    Editor,
    OnAwake,
    OnStart,
    EndFirstFrame,
    SkipFirstFrame
}
