using UnityEngine;

/// <summary>
/// A sound effect: a component plays its clip when its object is clicked (NGUI's OnClick) or when
/// PlaySoundShot is called, through an AudioSource on its object; the static PlaySoundShot plays a
/// GameUISounds entry. A disabled component stays silent on click.
/// </summary>
public class SoundShot : MonoBehaviour
{
	/// <summary>
	/// Used when audioClip is not set.
	/// </summary>
	public GameUISounds.SoundFXs soundFX = GameUISounds.SoundFXs.ButtonClick;
	public AudioClip audioClip;
	[Range(0.0f, 1.0f)]
	public float volume = 1f;
	public bool playOnClick = true;

	private AudioSource source;

	void OnClick()
	{
		if (enabled && playOnClick)
		{
			PlaySoundShot();
		}
	}

	public void PlaySoundShot()
	{
		AudioClip clip = audioClip;
		float clipVolume = volume;

		if (clip == null)
		{
			AudioClipInfo info = GetClipInfo(soundFX);
			if (info == null)
			{
				return;
			}
			clip = info.audioClip;
			clipVolume *= info.volume;
		}

		if (clip == null)
		{
			return;
		}

		if (source == null)
		{
			source = GetComponent<AudioSource>();
			if (source == null)
			{
				source = gameObject.AddComponent<AudioSource>();
			}
		}

		source.PlayOneShot(clip, clipVolume);
	}

	public static void PlaySoundShot(GameUISounds.SoundFXs fx)
	{
		AudioClipInfo info = GetClipInfo(fx);
		if (info != null && info.audioClip != null)
		{
			NGUITools.PlaySound(info.audioClip, info.volume, info.pitch);
		}
	}

	private static AudioClipInfo GetClipInfo(GameUISounds.SoundFXs fx)
	{
		if (fx == GameUISounds.SoundFXs.None || GameUISounds.Instance == null)
		{
			return null;
		}
		return GameUISounds.Instance.GetAudioClip(fx);
	}
}
