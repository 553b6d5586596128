/*
 * User dialog message kinds: empty or with an image.
 */
using UnityEngine;

public enum TypeUserDialogMessage
{
    Empty,
    WithImage,
}
