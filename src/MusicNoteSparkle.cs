/*
 * Waits fullSparkleDelay seconds, then passes fullParticles to the SetEmissionRate extension on
 * the attached particle system and sets isFullSparkle.
 */
using UnityEngine;
using System.Collections;
using ExtensionMethods;

public class MusicNoteSparkle : MonoBehaviour {

    public float fullSparkleDelay;
    public int fullParticles;

    public bool isFullSparkle;

	IEnumerator Start () {

        yield return new WaitForSeconds(fullSparkleDelay);

        GetComponent<ParticleSystem>().SetEmissionRate(fullParticles);
        isFullSparkle = true;

        
	}
	
}
