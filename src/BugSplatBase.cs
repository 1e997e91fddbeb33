/*
 * Animates a splat sprite. OnEnable hides it, and the Play coroutine pops it in with a random
 * spin, settles it, fires debris particles, holds for duration, then fades and shrinks it out.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(UISprite))]
public class BugSplatBase : MonoBehaviour 
{
    public float startAlpha = 0.85f, endAlpha = 0.9f;
    public float startScale = 0.6f, endScale = 0.9f;

    public float fadeInTime = 0.1f;
    public float duration = 0.7f;
    public float fadeOutTime = 0.15f;

    public ParticleSystem splatDebrisParticle;

    private UISprite splatBase;

    void Awake()
    {
        splatBase = GetComponent<UISprite>();
    }

    void OnEnable()
    {
        splatBase.alpha = 0;
    }

    /// <summary>
    /// The coroutine ends as the fade-out starts, about fadeInTime plus duration in, and the fade
    /// itself runs for fadeOutTime after that.
    /// </summary>
    public IEnumerator Play()
    {
        splatBase.alpha = startAlpha;
        splatBase.transform.localScale = startScale * Vector3.one;
        splatBase.transform.localEulerAngles = new Vector3()
        {
            x = 0,
            y = 0,
            z = Random.Range(0, 360.0f)
        };

        TweenAlpha.Begin(gameObject, fadeInTime, 1.0f);
        // Overshoots to 1.15, then settles back to 1 over a second fadeInTime.
        TweenScale.Begin(gameObject, fadeInTime, 1.15f * Vector3.one);

        yield return new WaitForSeconds(fadeInTime);

        TweenScale.Begin(gameObject, fadeInTime, 1 * Vector3.one);

        splatDebrisParticle.Play();

        yield return new WaitForSeconds(duration);

        TweenAlpha.Begin(gameObject, fadeOutTime, 0f);
        TweenScale.Begin(gameObject, fadeOutTime, endScale * Vector3.one);
    }
}
