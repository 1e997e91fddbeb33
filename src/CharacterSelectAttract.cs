using System.Collections;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Repeats a punch scale and rotation on an object until KillAttractAnimation is called.
/// </summary>
public class CharacterSelectAttract : MonoBehaviour {
    public GameObject objectToAnimate;                                  // Object which will get punch animation

    public float duration = 1f;                                         // How long should the animation play
    
    [Header("Scale variables")]
    public float scalePunch = 0.05f;                                    // How much should we punch the scale
    public float scaleElasticity = 1.5f;                                // how elastic is the punch
    public int scaleVibrato = 5;                                        // Shake

    [Header("Rotation variables")]
    public float rotationPunch = 5f;                                    // How much should we punch the rotation
    public float rotationElasticity = 1.5f;                             // how elastic is the punch
    public int rotationVibrato = 5;                                     // Shake

    private bool doAttract = true;                                      // Whether we should be doing the animations

    public void DoAttractAnimation(float delay = 0f) {
        doAttract = true;
        StartCoroutine(AttractAnimation(delay));
    }

    // Stop this script doing the animations
    public void KillAttractAnimation() {
        // The loop sees the flag only after its current wait, so the last punch finishes before
        // the object is reset.
        doAttract = false;
    }

    private IEnumerator AttractAnimation(float delay) {
        // Let other animations complete first
        if (delay > 0) {
            yield return new WaitForSeconds(delay);
        }

        // Ensure that we reset
        objectToAnimate.transform.DORewind(true);
        // Rewinding before killing puts the object back at rest before the tweens are removed.
        objectToAnimate.transform.DOKill();

        // We need to do the check, as if character is invalid, we stop the attract
        while (doAttract) {
            objectToAnimate.transform.DOComplete();
            objectToAnimate.transform.DOPunchScale(Vector3.one * scalePunch, duration, scaleVibrato, scaleElasticity);
            objectToAnimate.transform.DOPunchRotation(Vector3.forward * rotationPunch, duration, rotationVibrato, rotationElasticity);

            // Waiting twice the duration leaves a pause equal to the punch length between pulses.
            yield return new WaitForSeconds(duration * 2);
        }

        // Ensure that we reset
        objectToAnimate.transform.DORewind(true);
        objectToAnimate.transform.DOKill();
    }
}
