/*
 * Plain data holders: one describes a sound to play, the other a pooled source with its object,
 * owning pool and lifetime counters.
 */
using UnityEngine;

public class AudioSourceInfo
{
	public AudioClip		Clip;
	public AudioData		SettingsSource;
	public Vector3			Pos;
}
public class AudioSourceData
{
	public Transform TF;
	public GameObject GO;
	public AudioSource AS;
	
	public ObjectsPool<AudioSourceData> pool;
	
	public float LifeTime;
	public float CurLifeTime;
	public bool UnscaleTime;
	public bool IsPool;
	public bool UnLimit;
	public int ID;
}
