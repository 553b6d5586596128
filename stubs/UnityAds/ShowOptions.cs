// Stand-in for Unity Ads (UnityEngine.Advertisements.ShowOptions): the show request's options.
using System;

namespace UnityEngine.Advertisements
{
	public class ShowOptions
	{
		/// <summary>Called once with the show's outcome.</summary>
		public Action<ShowResult> resultCallback { get; set; }
	}
}
