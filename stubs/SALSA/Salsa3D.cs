// Stand-in for SALSA's 3D lip sync (CrazyMinnow.SALSA.Salsa3D): it keeps the audio source and clip it is given and moves no mouth.
using UnityEngine;

namespace CrazyMinnow.SALSA
{
	public class Salsa3D : MonoBehaviour
	{
		public AudioSource audioSrc;
		public AudioClip audioClip;

		public void SetAudioClip(AudioClip clip)
		{
			audioClip = clip;
		}

		public void Play()
		{
		}

		public void Stop()
		{
		}
	}
}
