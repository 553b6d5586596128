/*
 * Prefab kinds: game, model, info and view.
 */
using UnityEngine;

public enum TypePrefab
{
    Game,
    Model,
    Info,
    View
}
