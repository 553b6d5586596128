// Stand-in for the Unity engine (UnityEngine.UI.Dropdown): own code written from the game's callers.
// The list keeps its options and the chosen index; no list is shown.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class Dropdown : Selectable
	{
		[Serializable]
		public class OptionData
		{
			[SerializeField] private string m_Text;
			[SerializeField] private Sprite m_Image;

			public OptionData() { }
			public OptionData(string text) { m_Text = text; }
			public OptionData(Sprite image) { m_Image = image; }
			public OptionData(string text, Sprite image) { m_Text = text; m_Image = image; }

			public string text { get { return m_Text; } set { m_Text = value; } }
			public Sprite image { get { return m_Image; } set { m_Image = value; } }
		}

		[Serializable]
		public class DropdownEvent : UnityEvent<int> { }

		[SerializeField] private Text m_CaptionText;
		[SerializeField] private List<OptionData> m_Options = new List<OptionData>();
		[SerializeField] private int m_Value;
		[SerializeField] private DropdownEvent m_OnValueChanged = new DropdownEvent();

		protected Dropdown() { }

		public Text captionText { get { return m_CaptionText; } set { m_CaptionText = value; RefreshShownValue(); } }

		public List<OptionData> options
		{
			get { return m_Options ?? (m_Options = new List<OptionData>()); }
			set { m_Options = value; RefreshShownValue(); }
		}

		public DropdownEvent onValueChanged
		{
			get { return m_OnValueChanged ?? (m_OnValueChanged = new DropdownEvent()); }
			set { m_OnValueChanged = value; }
		}

		/// <summary>The chosen option's index, kept within the options; a change invokes onValueChanged.</summary>
		public int value
		{
			get { return m_Value; }
			set { Set(value, true); }
		}

		public void SetValueWithoutNotify(int input) { Set(input, false); }

		private void Set(int input, bool sendCallback)
		{
			// The index is clamped before it is compared with the current one. A value that clamps
			// to the current index therefore sends nothing. With no options the index becomes 0,
			// and a change still sends the callback. Unity compares first and, in play mode,
			// ignores the set while the list is empty.
			int v = Mathf.Clamp(input, 0, Math.Max(0, options.Count - 1));
			if (m_Value == v) return;
			m_Value = v;
			RefreshShownValue();
			if (sendCallback) onValueChanged.Invoke(m_Value);
		}

		/// <summary>Shows the chosen option's text in the caption.</summary>
		public void RefreshShownValue()
		{
			if (m_CaptionText == null) return;
			var list = options;
			m_CaptionText.text = m_Value >= 0 && m_Value < list.Count && list[m_Value] != null ? list[m_Value].text ?? string.Empty : string.Empty;
		}

		public void AddOptions(List<OptionData> newOptions)
		{
			options.AddRange(newOptions);
			RefreshShownValue();
		}

		public void AddOptions(List<string> newOptions)
		{
			foreach (var s in newOptions) options.Add(new OptionData(s));
			RefreshShownValue();
		}

		public void AddOptions(List<Sprite> newOptions)
		{
			foreach (var s in newOptions) options.Add(new OptionData(s));
			RefreshShownValue();
		}

		public void ClearOptions()
		{
			options.Clear();
			m_Value = 0;
			RefreshShownValue();
		}
	}
}
