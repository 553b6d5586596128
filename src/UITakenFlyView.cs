/*
 * Shows a signed value with an optional icon that rises on screen until it reaches MaxHeight and
 * then sets IsEnd, which the owner can poll. SetDefault restores the colours, the sprite and the
 * height limit. MaxHeight and SpeedTime must be set before Position, because the Position setter
 * derives the rise speed from them.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITakenFlyView : MonoBehaviour
{
	[SerializeField]
	private float m_SpeedTime = 2f;
	[SerializeField]
	private Text m_Text;
	[SerializeField]
	private Image m_Img;
	private RectTransform m_TF;
	private GameObject m_GO;
	private Color m_DefaultImgColor = Color.white;
	private Color m_DefaultTextColor = Color.white;

	private Vector3 m_LastPos;

	private float m_MaxHeight;

	private float m_Speed;

	private const string Positiv = "+";

	private const string Negativ = "-";

	private Sprite m_DefaultSprite;

	private bool m_End;

	public bool IsEnd
	{
		get
		{
			return m_End;
		}
		set
		{
			m_End = value;
		}
	}

	private void Awake()
	{
		m_GO = gameObject;
		if (!m_Text)
		{
			m_Text = GetComponentInChildren<Text>(true);
		}
		if (!m_Img)
		{
			m_Img = GetComponentInChildren<Image>(true);
		}
		m_TF = GetComponent<RectTransform>();
		SetDefault();
	}

	public void SetDefault()
	{
		// The default ceiling is 75% of the screen height in pixels.
		m_MaxHeight = (float)Screen.height * 0.75f;
		m_Img.sprite = m_DefaultSprite;
		m_Img.color = m_DefaultImgColor;
		m_Text.color = m_DefaultTextColor;
		m_End = false;
	}

	public float MaxHeight
	{
		get
		{
			return m_MaxHeight;
		}
		set
		{
			m_MaxHeight = value;
		}
	}

	public float SpeedTime
	{
		get
		{
			return m_SpeedTime;
		}
		set
		{
			m_SpeedTime = value;
		}
	}
	
	public Vector3 Position
	{
		set
		{
			m_LastPos = value;
			m_TF.position = m_LastPos;
			// A near-zero SpeedTime gives a speed of 0 instead of dividing by it. The view then
			// never rises, and IsEnd becomes true only if it starts at or above MaxHeight.
			if (m_SpeedTime < 0.01f && m_SpeedTime > -0.01f)
			{
				m_Speed = 0f;
			}
			else
			{
				// The speed makes the rise take SpeedTime seconds: starting at y 200 with a
				// MaxHeight of 600 and a SpeedTime of 2 gives 200 units per second.
				m_Speed = (m_MaxHeight - m_TF.position.y) / m_SpeedTime;
			}
		}
	}

	public void Active(bool state = true)
	{
		m_GO.SetActive(state);
	}

	public void Set(string value, bool positiv, Sprite sprite)
	{
		SetSprite(sprite);
		SetText(value, positiv);
	}

	public void SetColorImage(Color color)
	{
		m_Img.color = color;
	}

	public void SetColorText(Color color)
	{
		m_Text.color = color;
	}

	public void SetSprite(Sprite sprite)
	{
		m_Img.sprite = sprite;
		// The image is hidden when no sprite is given.
		m_Img.enabled = (sprite != null);
	}

	public void SetText(string value, bool positiv)
	{
		m_Text.text = (positiv ? "+" : "-") + value;
	}

	public void Release()
	{
		Destroy((!(m_GO == null)) ? m_GO : gameObject);
	}

	public void Update()
	{
		if (m_LastPos.y < m_MaxHeight)
		{
			m_LastPos.y += TimeManager.TimeDeltaTime * m_Speed;
			m_TF.position = m_LastPos;
		}
		else
		{
			m_End = true;
		}
	}
}
