/*
 * Shows or hides the offer object; when showing, it also sets the extra objects and main text if
 * they are assigned, while hiding leaves them as they are.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIOffer : MonoBehaviour
{
	[SerializeField]
	private GameObject m_AdditionalObjects;
	[SerializeField]
	private Text m_MainText;

	public void Active(bool state, string mainText, bool additionalObjects = false)
	{
		if (state)
		{
			if (m_AdditionalObjects)
				m_AdditionalObjects.SetActive(additionalObjects);
			
			if (m_MainText)
				m_MainText.text = mainText;
		}

		gameObject.SetActive(state);
	}
}
