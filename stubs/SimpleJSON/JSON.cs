// Stand-in for SimpleJSON (SimpleJSON.JSON): parsing handed on to System.Text.Json.
namespace SimpleJSON
{
	public static class JSON
	{
		/// <summary>Parses the text; malformed JSON throws, as SimpleJSON does.</summary>
		public static JSONNode Parse(string aJSON)
		{
			return JSONNode.Parse(aJSON);
		}
	}
}
