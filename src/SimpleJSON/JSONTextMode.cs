/*
 * Selects compact or indented JSON text output.
 */
namespace SimpleJSON
{
	public enum JSONTextMode
	{
		Compact,
		Indent
	}
}
