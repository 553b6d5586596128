// Stand-in for the Unity engine (UnityEngine.TextAsset): own code written from the game's callers.
using System.Text;

namespace UnityEngine
{
	/// <summary>A text or binary file asset.</summary>
	public class TextAsset : Object
	{
		[SerializeField] private byte[] m_Bytes = new byte[0];

		public TextAsset() { }

		/// <summary>A text asset holding this text (UTF-8).</summary>
		public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? string.Empty); }

		/// <summary>Stand-in: a binary asset holding these bytes (Unity imports them from a file).</summary>
		public TextAsset(byte[] bytes) { m_Bytes = bytes == null ? new byte[0] : (byte[])bytes.Clone(); }

		public string text { get { return Decode(m_Bytes); } }

		public byte[] bytes { get { return (byte[])m_Bytes.Clone(); } }

		internal static string Decode(byte[] data)
		{
			if (data == null || data.Length == 0) return string.Empty;
			int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
			return Encoding.UTF8.GetString(data, skip, data.Length - skip);
		}

		public override string ToString() { return text; }
	}
}
