// Stand-in for the Unity engine (UnityEngine.SocialPlatforms, UnityEngine.Serialization): own code written from the game's callers.
// The game imports these namespaces without naming a type in them; each needs one public type to exist.
using System;

namespace UnityEngine.SocialPlatforms
{
	/// <summary>The time span of a leaderboard query.</summary>
	public enum TimeScope { Today = 0, Week = 1, AllTime = 2 }
}

namespace UnityEngine.Serialization
{
	/// <summary>Names a field's former serialized name so old data still loads into it.</summary>
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true, Inherited = false)]
	public class FormerlySerializedAsAttribute : Attribute
	{
		private readonly string m_OldName;

		public FormerlySerializedAsAttribute(string oldName) { m_OldName = oldName; }

		public string oldName { get { return m_OldName; } }
	}
}
