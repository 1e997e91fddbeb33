/*
 * Wraps the Salsa3D lip-sync component on the same object. Play points it at a source and clip and
 * starts it. Stop halts it, returning true, only when given the source it currently uses.
 */
using UnityEngine;
using CrazyMinnow.SALSA;

public class SalsaController : MonoBehaviour 
{
	Salsa3D salsa;
	void Awake()
	{
		salsa = GetComponent<Salsa3D>();
	}
	// Use this for initialization
	void Start () 
	{

	}

	// Update is called once per frame
	void Update () 
	{

	}

	public void Play(AudioSource source, AudioClip clip)
    {
		WelteTix.DebugLog.Info("Play lipsync: " + clip.name, WelteTix.DebugType.Audio);

		salsa.audioSrc = source;
		salsa.SetAudioClip(clip);
		salsa.Play();
    }

	public bool Stop(AudioSource source)
    {
		if(source == salsa.audioSrc){
			salsa.Stop();
			return true;
		}
		return false;
    }
}
