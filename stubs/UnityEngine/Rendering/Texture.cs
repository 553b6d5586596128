// Stand-in for the Unity engine (UnityEngine.Texture, RenderTexture, Sprite and their enums): own code written from the game's callers.
// Textures and sprites are blank placeholders with a name and a size; nothing is rendered into a render texture.
namespace UnityEngine
{
	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, RGB565 = 4, ARGB4444 = 5, Default = 7, DefaultHDR = 9 }

	public enum RenderTextureReadWrite { Default = 0, Linear = 1, sRGB = 2 }

	public class Texture : Object
	{
		[SerializeField] internal int m_Width = 64;
		[SerializeField] internal int m_Height = 64;

		protected Texture() { }

		public virtual int width { get { return m_Width; } set { m_Width = value; } }
		public virtual int height { get { return m_Height; } set { m_Height = value; } }
	}

	public class RenderTexture : Texture
	{
		[SerializeField] private int m_Depth;
		[SerializeField] private RenderTextureFormat m_Format;
		[SerializeField] private RenderTextureReadWrite m_ReadWrite;
		[System.NonSerialized] private bool m_Created;

		private RenderTexture() { }

		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default, RenderTextureReadWrite.Default) { }

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth, format, RenderTextureReadWrite.Default) { }

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite)
		{
			m_Width = width;
			m_Height = height;
			m_Depth = depth;
			m_Format = format;
			m_ReadWrite = readWrite;
		}

		public int depth { get { return m_Depth; } set { m_Depth = value; } }
		public RenderTextureFormat format { get { return m_Format; } set { m_Format = value; } }

		public bool Create()
		{
			m_Created = true;
			return true;
		}

		public void Release() { m_Created = false; }

		public bool IsCreated() { return m_Created; }

		public static RenderTexture GetTemporary(int width, int height) { return GetTemporary(width, height, 0, RenderTextureFormat.Default); }
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer) { return GetTemporary(width, height, depthBuffer, RenderTextureFormat.Default); }
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
		{
			var rt = new RenderTexture(width, height, depthBuffer, format);
			rt.name = "TempBuffer";
			rt.m_Created = true;
			return rt;
		}

		public static void ReleaseTemporary(RenderTexture temp)
		{
			if (!IsNull(temp)) temp.Release();
		}
	}

	public sealed class Sprite : Object
	{
		[SerializeField] private Rect m_Rect = new Rect(0f, 0f, 100f, 100f);
		[SerializeField] private Vector2 m_Pivot = new Vector2(50f, 50f);
		[SerializeField] private float m_PixelsPerUnit = 100f;

		/// <summary>Sprites are assets: the host makes its placeholders through reflection, as the engine's loader does.</summary>
		private Sprite() { }

		public Rect rect { get { return m_Rect; } }

		/// <summary>The pivot in pixels from the rect's bottom-left corner.</summary>
		public Vector2 pivot { get { return m_Pivot; } }

		public float pixelsPerUnit { get { return m_PixelsPerUnit; } }

		/// <summary>Local bounds in world units: the rect's size over pixelsPerUnit, placed around the pivot.</summary>
		public Bounds bounds
		{
			get
			{
				float ppu = m_PixelsPerUnit > 0f ? m_PixelsPerUnit : 100f;
				var size = new Vector3(m_Rect.width / ppu, m_Rect.height / ppu, 0.2f);
				var center = new Vector3((m_Rect.width * 0.5f - m_Pivot.x) / ppu, (m_Rect.height * 0.5f - m_Pivot.y) / ppu, 0f);
				return new Bounds(center, size);
			}
		}
	}
}
