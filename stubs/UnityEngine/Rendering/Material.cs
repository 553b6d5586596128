// Stand-in for the Unity engine (UnityEngine.Material, UnityEngine.Shader): own code written from the game's callers.
// A material is a blank placeholder that keeps the values set on it, by property id; a shader is a named placeholder.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		private static readonly Dictionary<string, int> s_PropertyIds = new Dictionary<string, int>();
		private static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

		private Shader() { }

		private Shader(string name) { this.name = name; }

		/// <summary>A placeholder with that name; the same object for the same name (every shader is "in the build").</summary>
		public static Shader Find(string name)
		{
			if (name == null) return null;
			Shader s;
			// Any non-null name yields a placeholder, so a non-null name never gives null here;
			// Unity returns null when no shader of that name exists.
			if (!s_Shaders.TryGetValue(name, out s) || !s)
			{
				s = new Shader(name);
				s_Shaders[name] = s;
			}
			return s;
		}

		public static int PropertyToID(string name)
		{
			if (name == null) name = string.Empty;
			int id;
			if (!s_PropertyIds.TryGetValue(name, out id))
			{
				id = s_PropertyIds.Count + 1;
				s_PropertyIds[name] = id;
			}
			return id;
		}

		/// <summary>
		/// Always true in this stub; Unity reports false for a shader that the graphics device
		/// cannot run.
		/// </summary>
		public bool isSupported { get { return true; } }
	}

	public class Material : Object
	{
		private static Material s_Default;

		[SerializeField] private Shader m_Shader;
		[SerializeField] private int m_CustomRenderQueue = -1;
		[SerializeField] private Dictionary<int, Color> m_Colors = new Dictionary<int, Color>();
		[SerializeField] private Dictionary<int, float> m_Floats = new Dictionary<int, float>();
		[SerializeField] private Dictionary<int, Vector4> m_Vectors = new Dictionary<int, Vector4>();
		[SerializeField] private Dictionary<int, Texture> m_Textures = new Dictionary<int, Texture>();
		[SerializeField] private Dictionary<int, Vector2> m_TextureOffsets = new Dictionary<int, Vector2>();
		[SerializeField] private Dictionary<int, Vector2> m_TextureScales = new Dictionary<int, Vector2>();

		/// <summary>For Instantiate and the engine's placeholders.</summary>
		private Material() { }

		public Material(Shader shader) { m_Shader = shader; }

		public Material(Material source)
		{
			if (IsNull(source)) return;
			name = source.name;
			CopyPropertiesFromMaterial(source);
		}

		/// <summary>The shared placeholder a renderer shows when no material was given to it (Unity's Default-Material).</summary>
		internal static Material Default
		{
			get
			{
				if (IsNull(s_Default))
				{
					s_Default = new Material(Shader.Find("Standard"));
					s_Default.name = "Default-Material";
				}
				return s_Default;
			}
		}

		private static int MainTex { get { return Shader.PropertyToID("_MainTex"); } }
		private static int ColorId { get { return Shader.PropertyToID("_Color"); } }

		public Shader shader
		{
			get { return m_Shader; }
			set { m_Shader = value; }
		}

		public int renderQueue
		{
			// With no override set, this stub gives 2000, where Unity gives the shader's own
			// queue, such as 3000 for a transparent shader.
			get { return m_CustomRenderQueue >= 0 ? m_CustomRenderQueue : 2000; }
			set { m_CustomRenderQueue = value; }
		}

		public Color color
		{
			get { return GetColor(ColorId); }
			set { SetColor(ColorId, value); }
		}

		public Texture mainTexture
		{
			get { return GetTexture(MainTex); }
			set { SetTexture(MainTex, value); }
		}

		public Vector2 mainTextureOffset
		{
			get { return GetTextureOffset(MainTex); }
			set { SetTextureOffset(MainTex, value); }
		}

		public Vector2 mainTextureScale
		{
			get { return GetTextureScale(MainTex); }
			set { SetTextureScale(MainTex, value); }
		}

		public void CopyPropertiesFromMaterial(Material mat)
		{
			m_Shader = mat.m_Shader;
			m_CustomRenderQueue = mat.m_CustomRenderQueue;
			m_Colors = new Dictionary<int, Color>(mat.m_Colors);
			m_Floats = new Dictionary<int, float>(mat.m_Floats);
			m_Vectors = new Dictionary<int, Vector4>(mat.m_Vectors);
			m_Textures = new Dictionary<int, Texture>(mat.m_Textures);
			m_TextureOffsets = new Dictionary<int, Vector2>(mat.m_TextureOffsets);
			m_TextureScales = new Dictionary<int, Vector2>(mat.m_TextureScales);
		}

		public bool HasProperty(string name) { return HasProperty(Shader.PropertyToID(name)); }
		public bool HasProperty(int nameID)
		{
			// Only values set on this material count here, and texture offsets and scales are not
			// checked; Unity asks the shader, so there a property the shader declares counts even
			// when it was never set.
			return m_Colors.ContainsKey(nameID) || m_Floats.ContainsKey(nameID) || m_Vectors.ContainsKey(nameID) || m_Textures.ContainsKey(nameID);
		}

		public void SetColor(string name, Color value) { SetColor(Shader.PropertyToID(name), value); }
		public void SetColor(int nameID, Color value) { m_Colors[nameID] = value; }
		public Color GetColor(string name) { return GetColor(Shader.PropertyToID(name)); }
		public Color GetColor(int nameID)
		{
			Color c;
			if (m_Colors.TryGetValue(nameID, out c)) return c;
			// The main colour of the game's shaders starts white; an unknown colour reads as clear black.
			return nameID == ColorId ? Color.white : new Color(0f, 0f, 0f, 0f);
		}

		public void SetFloat(string name, float value) { SetFloat(Shader.PropertyToID(name), value); }
		public void SetFloat(int nameID, float value) { m_Floats[nameID] = value; }
		public float GetFloat(string name) { return GetFloat(Shader.PropertyToID(name)); }
		public float GetFloat(int nameID)
		{
			float f;
			return m_Floats.TryGetValue(nameID, out f) ? f : 0f;
		}

		// As in Unity, an int property is stored as a float.
		public void SetInt(string name, int value) { SetFloat(name, value); }
		public void SetInt(int nameID, int value) { SetFloat(nameID, value); }
		public int GetInt(string name) { return (int)GetFloat(name); }
		public int GetInt(int nameID) { return (int)GetFloat(nameID); }

		public void SetVector(string name, Vector4 value) { SetVector(Shader.PropertyToID(name), value); }
		public void SetVector(int nameID, Vector4 value) { m_Vectors[nameID] = value; }
		public Vector4 GetVector(string name) { return GetVector(Shader.PropertyToID(name)); }
		public Vector4 GetVector(int nameID)
		{
			Vector4 v;
			return m_Vectors.TryGetValue(nameID, out v) ? v : new Vector4(0f, 0f, 0f, 0f);
		}

		public void SetTexture(string name, Texture value) { SetTexture(Shader.PropertyToID(name), value); }
		public void SetTexture(int nameID, Texture value) { m_Textures[nameID] = value; }
		public Texture GetTexture(string name) { return GetTexture(Shader.PropertyToID(name)); }
		public Texture GetTexture(int nameID)
		{
			Texture t;
			return m_Textures.TryGetValue(nameID, out t) ? t : null;
		}

		public void SetTextureOffset(string name, Vector2 value) { SetTextureOffset(Shader.PropertyToID(name), value); }
		public void SetTextureOffset(int nameID, Vector2 value) { m_TextureOffsets[nameID] = value; }
		public Vector2 GetTextureOffset(string name) { return GetTextureOffset(Shader.PropertyToID(name)); }
		public Vector2 GetTextureOffset(int nameID)
		{
			Vector2 v;
			return m_TextureOffsets.TryGetValue(nameID, out v) ? v : new Vector2(0f, 0f);
		}

		public void SetTextureScale(string name, Vector2 value) { SetTextureScale(Shader.PropertyToID(name), value); }
		public void SetTextureScale(int nameID, Vector2 value) { m_TextureScales[nameID] = value; }
		public Vector2 GetTextureScale(string name) { return GetTextureScale(Shader.PropertyToID(name)); }
		public Vector2 GetTextureScale(int nameID)
		{
			Vector2 v;
			return m_TextureScales.TryGetValue(nameID, out v) ? v : new Vector2(1f, 1f);
		}
	}
}
