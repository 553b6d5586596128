// Stand-in for SimpleJSON (SimpleJSON.JSONNode): a parsed JSON value read through System.Text.Json.
using System.Text.Json;

namespace SimpleJSON
{
	/// <summary>
	/// One JSON value. node[key] is the member of an object, or null when there is none. Value is the
	/// text of a string, number or boolean ("true"/"false"), "null" for null and empty for an object
	/// or array, as in SimpleJSON.
	/// </summary>
	public class JSONNode
	{
		private readonly JsonElement m_Element;

		private JSONNode(JsonElement element)
		{
			m_Element = element;
		}

		internal static JSONNode Parse(string aJSON)
		{
			using (JsonDocument document = JsonDocument.Parse(aJSON))
				return new JSONNode(document.RootElement.Clone());
		}

		public JSONNode this[string aKey]
		{
			get
			{
				JsonElement member;
				if (m_Element.ValueKind == JsonValueKind.Object && aKey != null && m_Element.TryGetProperty(aKey, out member))
					return new JSONNode(member);
				return null;
			}
		}

		public string Value
		{
			get
			{
				switch (m_Element.ValueKind)
				{
					case JsonValueKind.String: return m_Element.GetString();
					case JsonValueKind.Number: return m_Element.GetRawText();
					case JsonValueKind.True: return "true";
					case JsonValueKind.False: return "false";
					case JsonValueKind.Null: return "null";
					default: return string.Empty;
				}
			}
		}
	}
}
