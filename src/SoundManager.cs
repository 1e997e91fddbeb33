using UnityEngine;
using WelteTix;

/// <summary>
/// Plays the game's audio on its own AudioSources: music, voice-over (VO), effects (SFX) and
/// one-shot effects. One-shots have their own source, so stopping the SFX channel does not cut a
/// one-shot that was just started. Stopping VO or SFX fades the channel out over fadeOutTime
/// unless it is asked to stop at once.
/// </summary>
public class SoundManager : Singleton<SoundManager>
{
	public static SoundManager Instance
	{
		get { return (SoundManager)mInstance; }
		set { mInstance = value; }
	}

	public AudioSource musicSource;
	public AudioSource voSource;
	public AudioSource sfxSource;
	public AudioSource oneShotSource;

	/// <summary>
	/// Plays voice lines that belong to no character (journal, map).
	/// </summary>
	public PlayAnimationAudio genericVOPlayer;

	public float fadeOutTime = 0.3f;

	private float voVolume;
	private float sfxVolume;
	private float voFadeTime = -1f;
	private float sfxFadeTime = -1f;

	void Awake()
	{
		musicSource = GetOrAddSource(musicSource);
		voSource = GetOrAddSource(voSource);
		sfxSource = GetOrAddSource(sfxSource);
		oneShotSource = GetOrAddSource(oneShotSource);

		voVolume = voSource.volume;
		sfxVolume = sfxSource.volume;

		if (genericVOPlayer == null)
		{
			genericVOPlayer = GetComponentInChildren<PlayAnimationAudio>();
		}
	}

	private AudioSource GetOrAddSource(AudioSource source)
	{
		if (source == null)
		{
			source = gameObject.AddComponent<AudioSource>();
		}
		return source;
	}

	public PlayAnimationAudio GenericVOPlayer
	{
		get { return genericVOPlayer; }
	}

	/// <summary>
	/// A null clip stops the music. A looping clip that is already looping carries on rather than
	/// restarting.
	/// </summary>
	public void PlayMusic(AudioClip clip, bool loop)
	{
		if (clip == null)
		{
			musicSource.Stop();
			musicSource.clip = null;
			return;
		}

		if (loop && musicSource.loop && musicSource.clip == clip && musicSource.isPlaying)
		{
			return;
		}

		DebugLog.Info("PlayMusic: " + clip.name + (loop ? " (loop)" : ""), DebugType.Audio);
		musicSource.clip = clip;
		musicSource.loop = loop;
		musicSource.Play();
	}

	public void PlayVO(AudioClip clip)
	{
		voFadeTime = -1f;
		voSource.volume = voVolume;
		voSource.clip = clip;
		voSource.Play();
	}

	public void PlaySFX(AudioClip clip)
	{
		sfxFadeTime = -1f;
		sfxSource.volume = sfxVolume;
		sfxSource.clip = clip;
		sfxSource.Play();
	}

	public void PlaySFXOneShot(AudioClip clip)
	{
		oneShotSource.PlayOneShot(clip);
	}

	public bool IsPlayingVO()
	{
		return voSource.isPlaying;
	}

	public void StopVO(bool immediate = false)
	{
		if (immediate || fadeOutTime <= 0f)
		{
			voFadeTime = -1f;
			voSource.Stop();
			voSource.volume = voVolume;
		}
		else if (voSource.isPlaying && voFadeTime < 0f)
		{
			voFadeTime = 0f;
		}
	}

	public void StopSFX(bool immediate)
	{
		if (immediate || fadeOutTime <= 0f)
		{
			sfxFadeTime = -1f;
			sfxSource.Stop();
			sfxSource.volume = sfxVolume;
		}
		else if (sfxSource.isPlaying && sfxFadeTime < 0f)
		{
			sfxFadeTime = 0f;
		}
	}

	public void StopVOAndSFX(bool immediate)
	{
		StopVO(immediate);
		StopSFX(immediate);
	}

	void Update()
	{
		voFadeTime = Fade(voSource, voVolume, voFadeTime);
		sfxFadeTime = Fade(sfxSource, sfxVolume, sfxFadeTime);
	}

	/// <summary>
	/// Advances one channel's fade-out; a negative time means no fade. At the end the channel stops
	/// and gets its volume back for the next clip.
	/// </summary>
	private float Fade(AudioSource source, float volume, float fadeTime)
	{
		if (fadeTime < 0f)
		{
			return fadeTime;
		}

		fadeTime += Time.deltaTime;
		if (fadeTime >= fadeOutTime)
		{
			source.Stop();
			source.volume = volume;
			return -1f;
		}

		source.volume = volume * (1f - fadeTime / fadeOutTime);
		return fadeTime;
	}
}
