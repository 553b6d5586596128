// Stand-in for the Unity engine (UnityEngine.UI.Graphic, MaskableGraphic, Text, Image, RawImage): own code written from the game's callers.
// The graphics keep their values and draw nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField] private Color m_Color = Color.white;
		[SerializeField] private bool m_RaycastTarget = true;
		[SerializeField] private Material m_Material;

		public virtual Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}

		/// <summary>Whether a pointer over this graphic hits it (the host's hit tests read it).</summary>
		public virtual bool raycastTarget
		{
			get { return m_RaycastTarget; }
			set { m_RaycastTarget = value; }
		}

		public virtual Material material
		{
			get { return m_Material; }
			set { m_Material = value; }
		}

		public RectTransform rectTransform { get { return transform as RectTransform; } }

		public virtual Texture mainTexture { get { return null; } }

		public virtual void SetNativeSize() { }

		public virtual void SetAllDirty() { }
	}

	public abstract class MaskableGraphic : Graphic
	{
		[SerializeField] private bool m_Maskable = true;

		public bool maskable
		{
			get { return m_Maskable; }
			set { m_Maskable = value; }
		}
	}

	public class Text : MaskableGraphic
	{
		[SerializeField] private string m_Text = string.Empty;
		[SerializeField] private int m_FontSize = 14;
		[SerializeField] private bool m_RichText = true;

		protected Text() { }

		public virtual string text
		{
			get { return m_Text; }
			set { m_Text = value ?? string.Empty; }
		}

		public int fontSize
		{
			get { return m_FontSize; }
			set { m_FontSize = value; }
		}

		public bool supportRichText
		{
			get { return m_RichText; }
			set { m_RichText = value; }
		}
	}

	public class Image : MaskableGraphic
	{
		public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }

		public enum FillMethod { Horizontal = 0, Vertical = 1, Radial90 = 2, Radial180 = 3, Radial360 = 4 }

		[SerializeField] private Sprite m_Sprite;
		[System.NonSerialized] private Sprite m_OverrideSprite;
		[SerializeField] private Type m_Type = Type.Simple;
		[SerializeField] private FillMethod m_FillMethod = FillMethod.Radial360;
		[SerializeField] private float m_FillAmount = 1f;
		[SerializeField] private bool m_FillClockwise = true;
		[SerializeField] private int m_FillOrigin;
		[SerializeField] private bool m_PreserveAspect;

		protected Image() { }

		public Sprite sprite
		{
			get { return m_Sprite; }
			set { m_Sprite = value; }
		}

		/// <summary>The sprite shown instead of sprite while set; reading it gives sprite when none is set.</summary>
		public Sprite overrideSprite
		{
			get { return m_OverrideSprite != null ? m_OverrideSprite : m_Sprite; }
			set { m_OverrideSprite = value; }
		}

		public Type type
		{
			get { return m_Type; }
			set { m_Type = value; }
		}

		public FillMethod fillMethod
		{
			get { return m_FillMethod; }
			set { m_FillMethod = value; }
		}

		/// <summary>How much of a Filled image shows, kept within 0..1.</summary>
		public float fillAmount
		{
			get { return m_FillAmount; }
			set { m_FillAmount = Mathf.Clamp01(value); }
		}

		public bool fillClockwise
		{
			get { return m_FillClockwise; }
			set { m_FillClockwise = value; }
		}

		public int fillOrigin
		{
			get { return m_FillOrigin; }
			set { m_FillOrigin = value; }
		}

		public bool preserveAspect
		{
			get { return m_PreserveAspect; }
			set { m_PreserveAspect = value; }
		}

		/// <summary>Sizes the rect to the shown sprite's pixel size.</summary>
		public override void SetNativeSize()
		{
			var s = overrideSprite;
			var rt = rectTransform;
			if (s == null || rt == null) return;
			rt.anchorMax = rt.anchorMin;
			rt.sizeDelta = new Vector2(s.rect.width, s.rect.height);
		}
	}

	public class RawImage : MaskableGraphic
	{
		[SerializeField] private Texture m_Texture;
		[SerializeField] private Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

		protected RawImage() { }

		public Texture texture
		{
			get { return m_Texture; }
			set { m_Texture = value; }
		}

		public Rect uvRect
		{
			get { return m_UVRect; }
			set { m_UVRect = value; }
		}

		public override Texture mainTexture { get { return m_Texture; } }

		/// <summary>Sizes the rect to the texture's pixel size times the uv rect.</summary>
		public override void SetNativeSize()
		{
			var t = m_Texture;
			var rt = rectTransform;
			if (t == null || rt == null) return;
			rt.anchorMax = rt.anchorMin;
			rt.sizeDelta = new Vector2(t.width * m_UVRect.width, t.height * m_UVRect.height);
		}
	}
}
