/*
 * Holds the grooming scene's audio clips as fields that can be assigned; it plays nothing itself.
 */
using UnityEngine;

public class GroomingAudio : MonoBehaviour
{
	[Header("Grooming Audio")]
	public AudioClip UseSpongeEffect;

	public AudioClip UseBucketEffect;

	public AudioClip BackgroundMusic;

	public AudioClip WindEffect;
}
