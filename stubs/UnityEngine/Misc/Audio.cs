// Stand-in for Unity's engine (UnityEngine.AudioSource/AudioClip/AudioListener): stores what is set; nothing is heard.
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
		public static bool pause;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;

		[NonSerialized] bool playing;
		[NonSerialized] float startedAt;
		[NonSerialized] float pausedPosition;

		// Playing from Play until Stop or Pause, or until a non-looping clip of known length has run out.
		public bool isPlaying
		{
			get
			{
				if (!playing)
				{
					return false;
				}
				if (!loop && clip != null && clip.length > 0f && time >= clip.length)
				{
					playing = false;
					pausedPosition = 0f;
				}
				return playing;
			}
		}

		public float time
		{
			get { return playing ? pausedPosition + (Time.time - startedAt) * Math.Abs(pitch) : pausedPosition; }
			set
			{
				pausedPosition = value;
				startedAt = Time.time;
			}
		}

		// Restarts a playing clip; after Pause it goes on from where it stopped.
		public void Play()
		{
			if (clip == null)
			{
				return;
			}
			if (playing)
			{
				pausedPosition = 0f;
			}
			startedAt = Time.time;
			playing = true;
		}

		public void PlayOneShot(AudioClip clip)
		{
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
		}

		public void Stop()
		{
			playing = false;
			pausedPosition = 0f;
		}

		public void Pause()
		{
			if (playing)
			{
				pausedPosition = time;
				playing = false;
			}
		}
	}
}
