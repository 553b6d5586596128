/*
 * Shows the failed panel; the text is enabled and filled only when non-empty.
 */
using UnityEngine.UI;
using System;

public sealed class UIMissionFailedInfo : IPanelElementUI
{
    public Text FailedText;

    public void Set(string text)
    {
        if (FailedText.enabled = !String.IsNullOrEmpty(text))
            FailedText.text = text;

        Active(true);
    }
}
