/*
 * A pooled sprite effect. Animate moves the sprite by moveBy over 10 seconds, doubles its scale
 * over 3 seconds, replays the alpha tween and plays an optional sound. FinishedFading hands the
 * object back to the pool, and Reset restores full alpha and unit scale so the next use starts
 * fresh.
 */
using UnityEngine;

public class FadeScaleSprite : Poolable {

    public Vector3 moveBy;
    private Vector3 ogMoveBy;

    public UISprite sprite;
    public TweenAlpha alphaTween;

    public AudioClip audioSFX;

    void Awake(){

        // Keeps the inspector value so that ResetMoveValue can undo any change made to moveBy at
        // runtime.
        ogMoveBy = moveBy;

    }

    public void Animate(){

        // Stops tweens left over from a previous use so that a second MoveAdd does not run on top
        // of an unfinished one.
        iTween.Stop(this.gameObject);

        if(alphaTween == null ){

            alphaTween = GetComponent<TweenAlpha>();

        }

        if(sprite == null ) {

            sprite = GetComponent<UISprite>();

        }

        iTween.MoveAdd(this.gameObject, 
            iTween.Hash(
                "amount", moveBy, 
                "time", 10
            )
        );

        // The target is twice the current scale, so Reset must set the scale back to one, or each
        // reuse would grow the sprite further.
        iTween.ScaleTo (this.gameObject, iTween.Hash (
                "scale", transform.localScale * 2,
                "time", 3f
            )
        );

        alphaTween.ResetToBeginning();
        alphaTween.PlayForward();


        if(audioSFX != null){

            NGUITools.PlaySound(audioSFX);

        }
    }

    /// <summary>
    /// Stops any running tweens when the object is disabled.
    /// </summary>
    void OnDisable(){

        iTween.Stop(this.gameObject);

    }

    public void FinishedFading(){

        PoolMe (this.gameObject);

    }

    public void ResetMoveValue(){

        moveBy = ogMoveBy;

    }

    public override void Reset(){

        if(sprite == null ) {
            
            sprite = GetComponent<UISprite>();
            
        }

        sprite.alpha = 1f;

        transform.localScale = Vector3.one;

    }



}
