/*
 * Sets the sibling Text to RuEn[0] when StaticData.RUL is true, otherwise RuEn[1], then removes
 * itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextLocation : MonoBehaviour
{
	[SerializeField] string[] RuEn;

	void OnEnable()
	{
		if (RuEn.Length != 2)
		{
			Debug.LogError("TextLocation error: RuEn is null");
		}
		else
		{
			GetComponent<Text>().text = StaticData.RUL ? RuEn[0] : RuEn[1];
		}

		Destroy(this);
	}
}
