/*
 * Treats a source as playing when it is, or when AudioController.CheckPause accepts its
 * ignoreListenerPause flag.
 */
using UnityEngine;

public static class AudioUtillity
{
	public static bool IsPlayingAccurate(this AudioSource source)
	{
		if(source.isPlaying)
			return true;
		else
		{
			if(AudioController.CheckPause(source.ignoreListenerPause))
				return true;
		}
		return false;
	}
}
