// Stand-in for the obfuscator's attribute: marks a member that the obfuscator must not rename. It does nothing here.
namespace Obfuscator.Attribute
{
	[System.AttributeUsage(System.AttributeTargets.All)]
	public sealed class DoNotRename : System.Attribute
	{
	}
}
