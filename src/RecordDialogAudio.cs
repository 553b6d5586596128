using UnityEngine;

/// <summary>
/// Озвучка одной реплики диалога: клип из Resources, длительность до следующей реплики
/// и признак, что следующая реплика идёт без паузы.
/// </summary>
public class RecordDialogAudio
{
	public AudioClip audio;
	public float time;
	public bool isNotPausing;

	public RecordDialogAudio(string resPath)
	{
		audio = Resources.Load<AudioClip>(resPath);
		time = audio != null ? audio.length : 0f;
	}

	public RecordDialogAudio(string resPath, float time)
	{
		audio = Resources.Load<AudioClip>(resPath);
		this.time = time;
	}

	public RecordDialogAudio(string resPath, bool isNotPausing)
		: this(resPath)
	{
		this.isNotPausing = isNotPausing;
	}
}
