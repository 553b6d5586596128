/*
 * A field-only Unity property attribute holding a title and two flags, canSetArgsFromEditor and
 * forceExpand. They default to an empty title, true and false.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace PrilaVan
{
    [AttributeUsage(AttributeTargets.Field)]
    public class ShowDelegate : PropertyAttribute
    {
        public readonly bool forceExpand;
        public readonly string title;
        public readonly bool canSetArgsFromEditor;

        public ShowDelegate(string title = "", bool canSetArgsFromEditor= true, bool forceExpand = false)
        {
            this.title = title;
            this.canSetArgsFromEditor = canSetArgsFromEditor;
            this.forceExpand = forceExpand;
        }
    }
}
