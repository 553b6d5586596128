/*
 * Names generic lifecycle and click events; None is the default value.
 */
using UnityEngine;
using Bonuses;

namespace Bonuses
{
    public enum DefaultEventType
    {
        None,
        Active,
        Deactive,
        Init,
        Destroy,
        Click
    }
}
