/*
 * Base for UI screens, running a state machine of Out, FadingIn, WaitingForAnimation, In and
 * FadingOut. OnTransitionIn and OnTransitionOut start the optional alpha fade and position tweens.
 * Update polls them each frame and reports completion to ScreenManager through
 * OnTransitionInComplete and OnTransitionOutComplete. Escape calls the subclass's
 * OnBackButtonPressed unless an overlay is queued or the purchase manager is busy.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[RequireComponent(typeof(UIWidget))]
public abstract class ScreenBase : MonoBehaviour
{
	[Serializable]
	public class NamedTween
	{
		public string TweenName;
		public TweenPosition Tween;
	}
	
	private enum EState
	{
		Out,
		FadingIn,
		WaitingForAnimation,
		In,
		FadingOut,
	}
	
	//---------------------------------------------------------
	// Construction/Destruction
	//---------------------------------------------------------	
	public bool		_HasAdvertising;
	public bool		_HasCharacter;
	public bool		_HasBackground;
	public ScreenType _ScreenType;
	public AudioClip BackgroundMusic;
	public bool useBackgroundAmbientTrack = true;
	public bool loopBackgroundMusic = true;
	public bool fadeSceenTransition = false;
	/// <summary>
	/// When set, the screen holds in WaitingForAnimation until the current character's interaction
	/// is no longer blocked by an animation.
	/// </summary>
	public bool waitForBlockingAnimations = false;
	public AnimationCurve tweenCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
	public float duration = 0.3f;
	
	// Data to send this screen.  Things such as what character to show, what
	// mini game to play, or whatever.
	public int setupData;	
	public ScreenState screenState;	
	public float TimeTransitionedIn { private set; get; }
	
	[UnityEngine.Header("Tween")] 
	public TweenAlpha fadeIn;
	public TweenAlpha fadeOut;
	public float delay;
	public bool autoScreenTransitionTweens;
	public List<NamedTween> screenTransitionTweens;

	private EState state;
	
	public virtual void Awake()
	{
		state				= EState.Out;
		// The fallback fades are created only when fading is on and none is assigned: 0.25 s from
		// alpha 0 to 1 (and 1 to 0 below), disabled so they wait for the transition calls.
		if(fadeSceenTransition && fadeIn == null)
		{
			fadeIn 			= gameObject.AddComponent<TweenAlpha>();
			fadeIn.duration	= 0.25f;
			fadeIn.from		= 0f;
			fadeIn.to 		= 1f;
			fadeIn.enabled	= false;
			fadeIn.ignoreTimeScale = false;
		}
		
		if(fadeSceenTransition && fadeOut == null)
		{
			fadeOut 		= gameObject.AddComponent<TweenAlpha>();
			fadeOut.duration= 0.25f;
			fadeOut.from    = 1f;
			fadeOut.to 		= 0f;
			fadeOut.enabled	= false;
			fadeOut.ignoreTimeScale = false;
		}
	}
	
	//---------------------------------------------------------
	// Update
	//---------------------------------------------------------
	protected virtual void Update()
	{
		// Any enabled transition tween counts as still playing and holds back completion of both
		// fade states.
		bool anyTweensActive = false;
		if (autoScreenTransitionTweens)
		{
			foreach (NamedTween tween in screenTransitionTweens)
			{
				if (tween.Tween.enabled)
				{
					anyTweensActive = true;
					break;
				}
			}
		}

		if(state == EState.FadingIn)
		{
			// An enabled fadeIn is treated as still playing; fadeIn is only read in this state,
			// which exists only when fading is on.
			if(!fadeIn.enabled && !anyTweensActive)
			{
				if( !waitForBlockingAnimations )
				{
					OnTransitionInComplete();
					state = EState.In;
				}
				else
				{
					state = EState.WaitingForAnimation;
				}
			}
		}
		else if(state == EState.FadingOut)
		{
			if(!fadeOut.enabled && !anyTweensActive)
			{
				OnTransitionOutComplete();
				state	= EState.Out;
			}
		}
		else if( state == EState.WaitingForAnimation )
		{
			// Reaching In here also starts the position tweens forward, because OnTransitionIn
			// held them back when waiting was requested.
			if( !waitForBlockingAnimations || !GameModule.CurrentCharacter.IsInteractionBlockedByAnimation() )
			{
				OnTransitionInComplete();
				state = EState.In;
				
				if (autoScreenTransitionTweens)
				{
					foreach (NamedTween tween in screenTransitionTweens)
					{
						tween.Tween.PlayForward();
					}
				}
			}
		}

		// Escape is ignored while an overlay is queued or a purchase is in progress.
		if(Input.GetKeyUp(KeyCode.Escape) && !ScreenManager.Instance.HasQueuedUpOverlay())
		{
			if( InAppPurchaseManager.Instance == null || !InAppPurchaseManager.Instance.IsBusy() )
			{
				OnBackButtonPressed();
			}
		}
	}
	
	//---------------------------------------------------------
	// Functions
	//---------------------------------------------------------	
	protected abstract void OnBackButtonPressed();

	public AudioClip GetBackgroundMusic()
	{
		// When the ambient option is on, the current background's ambient track replaces
		// BackgroundMusic.
		if( useBackgroundAmbientTrack )
		{
			return CustomizationManager.Instance.CurrentBackground.ambientTrack;
		}
		else
		{
			return BackgroundMusic;
		}
	}
	
	//---------------------------------------------------------
	// Functions ( Virtual )
	//---------------------------------------------------------			
	virtual public void WarmUp(){}
	virtual public void SetTutorialState(TutorialDisplayUI tutorialUI){}
	virtual public void ShowTutorialGuideOverlay(TutorialOverlayType overlayType, int delay){}
	
	/// <summary>
	/// Overrides of the completion callbacks below must call the base version, or ScreenManager is
	/// never told the transition finished.
	/// </summary>
	virtual public void OnPreTransitionIn() {}
	/// <summary>
	/// Records when the screen arrived. Without a fade, completion is reported at once unless blocking animations are awaited.
	/// </summary>
	virtual public void OnTransitionIn()
	{
		// Stamped before any fade begins, so it marks when the transition started, not when it
		// finished.
		TimeTransitionedIn = Time.time;

		if(fadeSceenTransition)
		{
			fadeIn.ResetToBeginning();
			fadeIn.PlayForward();
			state = EState.FadingIn;
		}
		else if(waitForBlockingAnimations)
		{
			state = EState.WaitingForAnimation;
		}
		else
		{
			OnTransitionInComplete();
			state = EState.In;
		}

		// tweens
		if (autoScreenTransitionTweens)
		{
			foreach (NamedTween tween in screenTransitionTweens)
			{
				// Play, reset and disable park each tween at its start. It is replayed at once
				// only when not waiting; otherwise Update starts it after WaitingForAnimation.
				tween.Tween.PlayForward();
				tween.Tween.ResetToBeginning();
				tween.Tween.enabled = false;
				if (!waitForBlockingAnimations)
				{
					tween.Tween.PlayForward();
				}
			}
		}
	}
	
	virtual public void OnTransitionOut()
	{
		if(fadeSceenTransition)
		{
			fadeOut.ResetToBeginning();
			fadeOut.PlayForward();
			state = EState.FadingOut;
		}
		else
		{
			OnTransitionOutComplete();
			state = EState.Out;
		}

		// tweens
		if (autoScreenTransitionTweens)
		{
			foreach (NamedTween tween in screenTransitionTweens)
			{
				// The same parking is done in reverse, and the reverse play always follows,
				// whether or not waitForBlockingAnimations is set.
				tween.Tween.PlayReverse();
				tween.Tween.ResetToBeginning();
				tween.Tween.enabled = false;
				tween.Tween.PlayReverse();
			}
		}
	}
	
	virtual public void OnTransitionInComplete()
	{
		ScreenManager.Instance.OnTransitionInComplete();
	}
	virtual public void OnTransitionOutComplete()
	{
		ScreenManager.Instance.OnTransitionOutComplete();
	}
	
	/// <summary>
	/// The base returns null, meaning no setup state.
	/// </summary>
	virtual public ScreenState GetSetupState() { return null; }
}
