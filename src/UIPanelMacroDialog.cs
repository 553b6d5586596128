/*
 * Dialog panel with text and an optional icon: Set hides the text when empty and the icon when no
 * sprite is given, then shows the panel, and Disable clears the text.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPanelMacroDialog : IPanelElementUI
{
	public UIPointerDownUpElements SkipButton;
	public Image Icon;
	public Text Text;

	public void Set(string text, Sprite sprite = null)
	{
		Text.enabled = !string.IsNullOrEmpty(text);
		Text.text = text;
		if (Icon != null)
		{
			Icon.enabled = sprite != null;
			Icon.sprite = sprite;
		}

		Active(true);
	}

	protected override void Disable()
	{
		Text.text = string.Empty;
	}
}
