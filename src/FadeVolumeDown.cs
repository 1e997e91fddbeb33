/*
 * Each frame eases the given source's volume toward zero; a larger speed fades it faster.
 */
using UnityEngine;

public class FadeVolumeDown : MonoBehaviour {
	
	private AudioSource source;
	
	public float speed = 5.0f;
	
	void Update () {
		source.volume = Mathf.Lerp(source.volume, 0, Time.deltaTime * speed);
	}
	
	public void SetSource(AudioSource source){
		this.source = source;
	}
}
