/*
 * Shows an animated tutorial hand that points at a spot on screen. ShowPointingHand is the entry
 * call. It puts the hand's parent at a world point, then rotates and flips the hand sprite for the
 * chosen pivot. For some pivots it also changes the range of the pointing tweens. It fades the
 * sprite in and passes control to SetHandAnimation, which starts one movement tween and turns the
 * others off. Hide fades the hand out or zeroes it at once, and both paths end in OnHideComplete.
 * The from/to values written here stay on the tween components between calls.
 */
using UnityEngine;

public class TutorialGuideOverlay : MonoBehaviour {

    public GameObject HandParent;
    public UISprite PointingHandSprite;

    public TweenPosition TickleTween;
    public TweenPosition DragTween;
    public TweenScale PusleTween;
    public TweenPosition PointingTweenHorizontal;
    public TweenPosition PointingTweenVertical;
    public TweenPosition PointingTweenTopRight;
    public TweenPosition PointingTweenTopLeft;
    
    public UITexture PokeIcon;
    public TweenAlpha PokeAlpha;
    public TweenScale PokeScale;
    /// <summary>
    /// Holds the last fade tween that was started, so an immediate Hide can destroy it.
    /// </summary>
    private TweenAlpha AlphaTween;
    /// <summary>
    /// A local shift that only the Pulse animation applies to the hand sprite: 50 units along x in
    /// the sprite's parent space.
    /// </summary>
    private Vector3 handFingerOffset = new Vector3(50, 0, 0);

	// Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {
        
    }
    public void ShowPointingHand(Vector3 worldPostion, UIWidget.Pivot orientation, HandAnimationType animationType, int delay, Vector3 tweenTargetWorldPos) {
        // Clears any offset left by an earlier Pulse call. Each new call starts with the sprite on
        // its parent's origin.
        PointingHandSprite.transform.localPosition = Vector3.zero;
        HandParent.transform.position = worldPostion; //allign hand to this point
        
        Vector3 rotation  = Vector3.zero;
        // A pivot not listed below keeps a zero rotation and whatever flip the sprite already had.
        switch (orientation)
        {
            // Bottom does not touch PointingTweenVertical's range, so that tween keeps the y
            // values from an earlier call or from the inspector.
            case UIWidget.Pivot.Bottom:
                rotation = new Vector3(0, 0, 180);
                PointingHandSprite.flip = UIBasicSprite.Flip.Nothing;
                    break;
            case UIWidget.Pivot.Top:
                rotation = new Vector3(0, 0, 0);
                PointingHandSprite.flip = UIBasicSprite.Flip.Nothing;        
                // Only Top writes the vertical tween's range, which runs from y 100 to y 120.
                PointingTweenVertical.from.y = 100;
                PointingTweenVertical.to.y = 120;
                    break;
            case UIWidget.Pivot.TopLeft:
                rotation = new Vector3(0, 0, 45);
                // TopLeft and Left flip the sprite horizontally. Every other listed pivot sets the
                // flip to Nothing.
                PointingHandSprite.flip = UIBasicSprite.Flip.Horizontally;
                break;
            case UIWidget.Pivot.Left:
                rotation = new Vector3(0, 0, 90);
                PointingHandSprite.flip = UIBasicSprite.Flip.Horizontally;        
                // Left sets the horizontal tween to run from x 140 to x 160.
                PointingTweenHorizontal.from.x= 140;
                PointingTweenHorizontal.to.x = 160;
                break;
            case UIWidget.Pivot.TopRight:
                rotation = new Vector3(0, 0, -45);
                PointingHandSprite.flip = UIBasicSprite.Flip.Nothing;      
                break;
            case UIWidget.Pivot.Right:
                rotation = new Vector3(0, 0, -90);
                PointingHandSprite.flip = UIBasicSprite.Flip.Nothing;
                // Right uses the same range as Left with the sign flipped: x -140 to -160.
                PointingTweenHorizontal.from.x = -140;
                PointingTweenHorizontal.to.x = -160;
                break;
        }
        PointingHandSprite.transform.localRotation = Quaternion.Euler(rotation);// these need to be localroatation to rotate around origin
       
        // Setting alpha to 0 before the 0.3 s tween to 1 makes the fade start from invisible, even
        // when the hand was already showing.
        PointingHandSprite.alpha = 0;//Hide hand for fade
        AlphaTween = TweenAlpha.Begin(this.PointingHandSprite.gameObject, 0.3f, 1);

        // The animation is picked separately from the orientation. A pointing animation only uses
        // the ranges written above if it uses the matching tween.
        SetHandAnimation(animationType, tweenTargetWorldPos);
    }

    private void SetHandAnimation(HandAnimationType animationType, Vector3 tweenTargetWorldPos)
    {
        // Each listed case enables one movement tween and disables the rest. It resets that tween
        // and plays it forward, so it restarts from its from value. Any other value leaves all
        // tween states unchanged.
        switch(animationType){
            case HandAnimationType.Pulse:
                PointingTweenHorizontal.enabled = false;
                PointingTweenVertical.enabled = false;
                PointingTweenTopLeft.enabled = false;
                PointingTweenTopRight.enabled = false;
                TickleTween.enabled = false;
                DragTween.enabled = false;
                PusleTween.enabled = true;
                PusleTween.ResetToBeginning();
                PusleTween.PlayForward();
                // Pulse is the only case that moves the sprite off its parent's origin. It is also
                // the only case that shows the poke icon and restarts its scale and alpha tweens.
                PointingHandSprite.transform.localPosition = handFingerOffset;

                NGUITools.SetActive(this.PokeIcon.gameObject,true);
                PokeScale.enabled = true;
                PokeAlpha.enabled = true;
                PokeScale.ResetToBeginning();
                PokeAlpha.ResetToBeginning();
                PokeScale.PlayForward();
                PokeAlpha.PlayForward();
    
                break;
            case HandAnimationType.DragFood:
                PointingTweenTopLeft.enabled = false;
                PointingTweenTopRight.enabled = false;
                PointingHandSprite.transform.localPosition = Vector3.zero;
                // In world space, from and to are world points. The hand moves from
                // tweenTargetWorldPos to the current character's mouth. The mouth position is read
                // once here, when the drag starts. This is the only case that uses
                // tweenTargetWorldPos.
                DragTween.worldSpace = true;
                DragTween.from = tweenTargetWorldPos;
                DragTween.to = GameModule.CurrentCharacter.GetUIWorldPositionOfCharacterBodyPart(BodyParts.Mouth);
                PointingTweenHorizontal.enabled = false;
                PointingTweenVertical.enabled = false;
                TickleTween.enabled = false;
                DragTween.enabled = true;
                PusleTween.enabled = false;
                DragTween.ResetToBeginning();
                DragTween.PlayForward();

                // Every case except Pulse hides the poke icon.
                NGUITools.SetActive(this.PokeIcon.gameObject, false);
                break;
            case HandAnimationType.Tickle:
                PointingTweenTopLeft.enabled = false;
                PointingTweenTopRight.enabled = false;
                PointingTweenHorizontal.enabled = false;
                PointingTweenVertical.enabled = false;
                TickleTween.enabled = true;
                DragTween.enabled = false;
                PusleTween.enabled = false;
                TickleTween.ResetToBeginning();
                TickleTween.PlayForward();

                NGUITools.SetActive(this.PokeIcon.gameObject, false);
                break;
            case HandAnimationType.PointingHorizontal:
                PointingTweenTopLeft.enabled = false;
                PointingTweenTopRight.enabled = false;
                PointingTweenHorizontal.enabled = true;
                PointingTweenVertical.enabled = false;
                TickleTween.enabled = false;
                DragTween.enabled = false;
                PusleTween.enabled = false;
                PointingTweenHorizontal.ResetToBeginning();
                PointingTweenHorizontal.PlayForward();

                NGUITools.SetActive(this.PokeIcon.gameObject, false);
                break;
            case HandAnimationType.PointingVertical:
                PointingTweenTopLeft.enabled = false;
                PointingTweenTopRight.enabled = false;
                PointingTweenVertical.enabled = true;
                PointingTweenHorizontal.enabled = false;
                TickleTween.enabled = false;
                DragTween.enabled = false;
                PusleTween.enabled = false;
                PointingTweenVertical.ResetToBeginning();
                PointingTweenVertical.PlayForward();

                NGUITools.SetActive(this.PokeIcon.gameObject, false);
                break;
            case HandAnimationType.PointingTopLeft:
                PointingTweenTopLeft.enabled = true;
                PointingTweenTopRight.enabled = false;
                PointingTweenVertical.enabled = false;
                PointingTweenHorizontal.enabled = false;
                TickleTween.enabled = false;
                DragTween.enabled = false;
                PusleTween.enabled = false;
                PointingTweenTopLeft.ResetToBeginning();
                PointingTweenTopLeft.PlayForward();

                NGUITools.SetActive(this.PokeIcon.gameObject, false);
                break;
            case HandAnimationType.PointingTopRight:
                PointingTweenTopLeft.enabled = false;
                PointingTweenTopRight.enabled = true;
                PointingTweenVertical.enabled = false;
                PointingTweenHorizontal.enabled = false;
                TickleTween.enabled = false;
                DragTween.enabled = false;
                PusleTween.enabled = false;
                PointingTweenTopRight.ResetToBeginning();
                PointingTweenTopRight.PlayForward();

                NGUITools.SetActive(this.PokeIcon.gameObject, false);
                break;
            
            
        }
    }

    /// <summary>
    /// Both paths hide the poke icon at once. Only the sprite's alpha differs: it is zeroed right
    /// away or faded over 0.3 s.
    /// </summary>
    public void Hide(bool immediatly = false) {
        if (immediatly) {
            // Destroying the fade component stops a fade-in that is still running. Without this,
            // the fade could raise alpha again after it is set to 0 below.
            if (this.AlphaTween != null) {
                Destroy(this.AlphaTween);

            }
            PointingHandSprite.alpha = 0;
            NGUITools.SetActive(this.PokeIcon.gameObject, false);
            this.OnHideComplete();        
        } else {
            // The delay is set to 0 so that no delay left on the reused component holds back the
            // fade. The callback is added as one-shot, so it runs once when this fade finishes.
            this.AlphaTween = TweenAlpha.Begin(this.PointingHandSprite.gameObject, 0.3f, 0);
            this.AlphaTween.delay = 0;
            NGUITools.SetActive(this.PokeIcon.gameObject, false);
            EventDelegate.Add(this.AlphaTween.onFinished, OnHideComplete, true);    
        }
                   
    }
    void OnHideComplete() {
    }

}
