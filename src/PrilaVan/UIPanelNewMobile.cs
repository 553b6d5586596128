/*
 * Shows who is calling and, on button release, hides itself and then raises Answer for button 0 or
 * Reject for any other button. The button and header texts depend on StaticData.RUL and are filled
 * once.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PrilaVan
{
	public class UIPanelNewMobile : IPanelElementUI
	{
		[SerializeField]
		private Text m_HeaderText;
		[SerializeField]
		private Text m_ButtonText;
		[SerializeField]
		private UIPointerDownUpElements m_Buttons;

		private string strCalling;
		private bool init;
		private string defaultName = "Mobile";

		public event System.Action Answer;
		public event System.Action Reject;

		void Awake()
		{
			if (init)
				return;

			m_ButtonText.text = StaticData.RUL ? "ПРИНЯТЬ ЗВОНОК" : "ANSWER THE CALL";
			strCalling = StaticData.RUL ? "ЗВОНИТ " : " CALLING";
			init = true;
		}

		void Start()
		{
			m_Buttons.Callback += OnClick;
		}

		void OnClick(int id, bool state)
		{
			if (state)
				return;

			Active(false);

			if (id == 0)
			{
				if (Answer != null)
					Answer();
			}
			else if (Reject != null)
				Reject();
		}

		public void SetCaller(string _name)
		{
			// SetCaller may run before Awake, so Awake is called here to fill the texts, and init
			// keeps it from running twice.
			if (string.IsNullOrEmpty(strCalling))
				Awake();

			if (string.IsNullOrEmpty(_name))
				_name = defaultName;

			// When StaticData.RUL is true strCalling precedes the name, otherwise it follows, e.g.
			// "Mobile CALLING" for an empty name.
			m_HeaderText.text = StaticData.RUL ? strCalling + _name : _name + strCalling;
		}
	}
}
