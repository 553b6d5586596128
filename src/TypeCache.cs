using UnityEngine;

public enum TypeCache
{
    None,
    Editor,
    OnAwake,
    OnStart,
    EndFirstFrame,
    SkipFirstFrame
}
