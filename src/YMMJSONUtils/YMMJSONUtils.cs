/*
 * JSON value kinds and whether floating numbers use double or single precision.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace YMMJSONUtils
{
    public enum JObjectKind
    {
        Object,
        Array,
        String,
        Number,
        Boolean,
        Null
    }
    public enum FloatSize { Double, Single }
}
