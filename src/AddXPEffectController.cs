/*
 * Plays a short fly-in effect. The object appears at the last touch point, bounces up to full
 * size, slides to its local origin while wobbling, then shrinks away, plays the particles of the
 * enclosing LevelMapWidget and destroys itself. Each stage is chained through the previous tween's
 * onFinished callback.
 */
using UnityEngine;

public class AddXPEffectController : MonoBehaviour 
{
    Vector3 lastWorldPos;

    float angle = 30f;
    float speed = 5f;

	void Start () 
    {
        lastWorldPos = UICamera.mainCamera.ScreenToWorldPoint(UICamera.lastTouchPosition);
        transform.position = lastWorldPos;
        transform.localScale = Vector3.zero;

        var scaleUpTweener = TweenScale.Begin(gameObject, 0.15f, Vector3.one);
        scaleUpTweener.method = UITweener.Method.BounceOut;
        EventDelegate.Add(scaleUpTweener.onFinished, OnScaleUpTweenComplete);
        
        // Zero is the target position, so the object ends at the parent's origin; the 1.2 s slide
        // runs alongside the 0.15 s scale-up.
        var positionTweener = TweenPosition.Begin(gameObject, 1.2f, Vector3.zero);
        positionTweener.method = UITweener.Method.EaseInOut;
        EventDelegate.Add(positionTweener.onFinished, OnPositionTweenComplete);

        //After 0.5 of second start disable the particle system;
        UITweener rotationTween = UITweener.Begin<TweenTransform>(gameObject, 0.5f);
        // This tween is used only for its onFinished callback after 0.5 s.
        EventDelegate.Add(rotationTween.onFinished, DisableParticles);
    }

    void OnScaleUpTweenComplete()
    {
    }

    void DisableParticles()
    {
        GetComponentInChildren<ParticleSystem>().Stop(true);
    }

    void OnPositionTweenComplete()
    {
        var scaleDownTweener = TweenScale.Begin(gameObject, 0.15f, Vector3.zero);
        scaleDownTweener.method = UITweener.Method.BounceIn;
        EventDelegate.Add(scaleDownTweener.onFinished, OnScaleDownTweenComplete);
    }

    void OnScaleDownTweenComplete()
    {
        // Assumes a LevelMapWidget with a particle system sits among the parents; the effect is
        // destroyed right after playing it.
        LevelMapWidget levelMapWidget = NGUITools.FindInParents<LevelMapWidget>(this.gameObject);
        levelMapWidget.GetComponentInChildren<ParticleSystem>().Play();

        Destroy (this.gameObject);
    }

	void Update () 
    {
        // Wobbles between -30 and +30 degrees about z. With speed 5, one full swing takes about
        // 1.26 s (2π / 5).
        transform.localRotation = Quaternion.Euler(0f, 0f, angle * Mathf.Sin( Time.time * speed ));
	}
}
