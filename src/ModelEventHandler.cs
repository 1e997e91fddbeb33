/*
 * Drives one character's animation and touch interaction on top of a Unity Animator. Awake wraps
 * the Animator, builds a state machine from ten state objects and starts it, and OnEnable then
 * moves it to sleeping, tired, hungry or idle according to the character's needs. Each frame
 * Update advances the machine, counts time spent in calm states to release queued overlays, runs
 * the tickle logic and copies the light controller's values into the materials. LateUpdate then
 * turns the head and eyes toward the point last given to LookAt. Taps go through PlayTriggerAnim,
 * which checks the screen, the current animation and the state before it sets a trigger and
 * broadcasts a message.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Prime31.StateKit;

using GooglyEyes;
using WelteTix;



public class ModelEventHandler : MonoBehaviour
{
	public AnimatorWrapper animator;
	public Character character;
	public GameObject MouthNode;
	public GameObject NoseNode;
	public GameObject BellyNode; 
	public GameObject PotionParticles; 
	public AudioClip _AngryLoop;
	public AudioClip _SleepMusic;
	public AudioClip _AlarmSFX;
	public AudioClip[] _WakeUpVO;
	public AudioClip [] firstIntroVO; 
	public AudioClip [] introVO; 
	public bool GiveRewardPoking;
	public float ProximityToMouth;
	

	/// <summary>
	/// Starts in initialState, and Awake registers every other state object below with it. The
	/// IsIn... queries compare currentState by reference against these same instances.
	/// </summary>
	private SKMecanimStateMachine<ModelEventHandler> _stateMachine;
	private SKMecanimState<ModelEventHandler> idleState;
	private SKMecanimState<ModelEventHandler> sleepingState;
	private SKMecanimState<ModelEventHandler> hungryState;
	private SKMecanimState<ModelEventHandler> tiredState;
	private SKMecanimState<ModelEventHandler> ticklingState;
	private SKMecanimState<ModelEventHandler> heavyTicklingState;
	private SKMecanimState<ModelEventHandler> feedingState;
	private SKMecanimState<ModelEventHandler> initialState;
	private SKMecanimState<ModelEventHandler> scenarioActionState;
	private SKMecanimState<ModelEventHandler> characterGameState;

	private List<Listener> ListenersList = new List<Listener>();
	
	/// <summary>
	/// Full-path hashes of Base Layer states. Update, OnGUI and CanInterupt compare them with the
	/// NameHash() of the current animator state.
	/// </summary>
	private static int IdleBreath = Animator.StringToHash("Base Layer.IdleBreath");
	private static int IdleActions = Animator.StringToHash("Base Layer.IdleActions");

	/// <summary>
	/// Current-state hashes that IsInteractionBlockedByAnimation treats as blocking: the hungry
	/// animations plus every entry of the extreme-movement list.
	/// </summary>
	private List<int> InteractionBlacklist = new List<int>();
   	/// <summary>
   	/// Dance and ShowTail states. IsClickInteractionBlocked and IsPlayingExtremeMovement read this
   	/// list, so taps are refused during these animations but not during the hungry ones.
   	/// </summary>
   	private List<int> ExtremeMovementBlackList = new List<int>();

	/// <summary>
	/// Animator parameter names. Where this class uses them, the prefix matches the setter, e.g.
	/// FLT_SpecialFoodType with SetFloat and TRG_SpecialFood with SetTrigger.
	/// </summary>
	public struct MecanimParams
	{
		public static string TRG_PlayIdleAction  		= "PlayRandomIdle";
		public static string TRG_TapBody  			    = "TapBody";
		public static string TRG_TapFoot  				= "TapFoot";
		public static string TRG_TapRock  				= "TapRock";
		public static string TRG_GiveItem  				= "GiveItem";
		public static string TRG_SpecialFood  		    = "GiveSpecialFood";
		public static string TRG_TapSleeping		    = "TapSleeping";
		public static string TRG_WakeAlarm			    = "WakeAlarm";
		public static string TRG_Music					= "MusicBoxTrg";
		public static string TRG_StartRun				= "StartRun";
		public static string TRG_RunMiss				= "RunMistake";
		public static string TRG_StartRunning			= "StartRunning";
		public static string TRG_FeedingOutro			= "FeedingOutroTrigger"; 
		public static string FLT_BreathRandomAnim    	= "BreathAnim";
		public static string FLT_TapBodyRandom		    = "TapBodyRandom";
		public static string FLT_SpecialFoodType	    = "SpecialFoodType";
		public static string FLT_WakeAlarmRandom	    = "WakeAlarmRandom";
		public static string BOOL_Tickling			    = "Tickling";
		public static string BOOL_HeavyTickling		    = "HeavyTickling";
		public static string BOOL_Sleeping              = "Sleeping";
		public static string BOOL_ImmediateSleep        = "ImmediateSleep";
		public static string BOOL_isRunning		        = "isRunning";
		public static string INT_ItemType				= "ItemType";
		public static string INT_TapFootID				= "TapFootID";
		public static string INT_RandomIdleAction		= "RandomIdle";
	}
	
	public struct CharacterGameParams 
	{
		public static string BOOL_CharacterGameIsPlaying	= "CharacterGameIsPlayingBool";
		public static string TRG_CharacterGamePlay			= "CharacterGamePlayTrigger";
		public static string TRG_CharacterGamePositive		= "CharacterGamePositiveTrigger";
		public static string TRG_CharacterGameNegative		= "CharacterGameNegativeTrigger";
	}
	
	
	
	private bool setStateImmediatly = true; 
	public bool SetStateImmediatly	
	{
		get {
			return setStateImmediatly;
		}
		set {
			setStateImmediatly = value;
		}
	}
	

	/// <summary>
	/// Unity calls Awake before OnEnable, so the state machine, blacklists and renderer cache
	/// already exist when OnEnable runs SetInitialState.
	/// </summary>
	void Awake()
	{
		animator = new AnimatorWrapper(GetComponent<Animator>());
		character = GetComponent<Character>();
		if (character == null) {
			Debug.LogError("Couldn't get character component");
		}

		tiredState 			= new TiredState();
		sleepingState 		= new SleepingState();
		hungryState 		= new HungryState();
		idleState 			= new IdleState();
		ticklingState		= new TicklingState();
		heavyTicklingState 	= new HeavyTicklingState();
		feedingState 		= new FeedingState();
		initialState		= new InitialState();
		scenarioActionState = new ScenarioActionState();
		characterGameState  = new CharacterGameState();



		// The machine is created already holding initialState. The remaining states are added so
		// that changeState<T> can find them by type.
		_stateMachine = new SKMecanimStateMachine<ModelEventHandler>(animator, this, initialState);
		_stateMachine.addState(sleepingState);
		_stateMachine.addState(hungryState);
		_stateMachine.addState(tiredState);
		_stateMachine.addState(ticklingState);
		_stateMachine.addState(heavyTicklingState);
		_stateMachine.addState(feedingState);
		_stateMachine.addState(idleState);
		_stateMachine.addState(scenarioActionState);
		_stateMachine.addState(characterGameState);

		// Every state change is logged and broadcast from this gameObject as
		// OnCharacterChangedAnimationState.
		_stateMachine.onStateChanged += () =>
		{
			WelteTix.DebugLog.Info("state changed: " + _stateMachine.currentState, DebugType.Animation);	
			MessageManager.SendToListeners(new Message(this.gameObject, MessageID.OnCharacterChangedAnimationState));
		};

		foreach(Listener listner in ListenersList)
		{
			MessageManager.RegisterListener(listner);
		}


		// Entries are full-path "Layer.State" hashes, matched by value against the hash of the
		// current base-layer state.
		InteractionBlacklist.Add(Animator.StringToHash("Hungry.HungryIn"));
		InteractionBlacklist.Add(Animator.StringToHash("Hungry.HungryLoop"));
		InteractionBlacklist.Add(Animator.StringToHash("Hungry.HungryOut"));
		InteractionBlacklist.Add(Animator.StringToHash("HungryReact.HungryReact"));
		InteractionBlacklist.Add(Animator.StringToHash("HungryReact.HungryVO"));
		
        InteractionBlacklist.Add(Animator.StringToHash("FootInteract.Dance"));
		InteractionBlacklist.Add(Animator.StringToHash("FootInteract.ShowTail"));
		InteractionBlacklist.Add(Animator.StringToHash("IdleActions.Dance"));
		InteractionBlacklist.Add(Animator.StringToHash("IdleActions.ShowTail"));

        ExtremeMovementBlackList.Add(Animator.StringToHash("FootInteract.Dance"));
		ExtremeMovementBlackList.Add(Animator.StringToHash("FootInteract.ShowTail"));
		ExtremeMovementBlackList.Add(Animator.StringToHash("IdleActions.Dance"));
		ExtremeMovementBlackList.Add(Animator.StringToHash("IdleActions.ShowTail"));

		_stateMachine.changeState<InitialState>();
		// Cached once here. Update walks these renderers every frame, so renderers added as
		// children later are not updated.
		allRenderers = GetComponentsInChildren<Renderer>();
	}

	/// <summary>
	/// Returns the machine to InitialState and then to whichever need state ForceIdleState picks.
	/// When the character data is not ready this only logs an error and carries on, so the choice
	/// rests on whatever the need flags hold at that moment.
	/// </summary>
	public void SetInitialState()
	{
		if (!character.CharacterDataIsReady)
		{
			DebugLog.Error("Character Data Is Not Ready - who knows what animation state this might cause?", DebugType.Animation);
		}
		DebugLog.Info("SetInitialState, current state " + _stateMachine.currentState, DebugType.Animation);
		SetStateImmediatly = true;
		_stateMachine.changeState<InitialState>();
		SetStateImmediatly = true;
		ForceIdleState();
	}

	void OnEnable()
	{

		SetInitialState();
	}

	
	/// <summary>
	/// Picks the first need that holds, in the order sleeping, tired, starving, else idle; e.g. a
	/// character that is both tired and starving goes to TiredState. With immediate, the Animator
	/// is cross-faded over zero seconds straight to that state's hash before the machine changes,
	/// so no blend is seen. The default, used by SetInitialState, skips the cross-fade.
	/// </summary>
	public void ForceIdleState(bool immediate = false)
	{
		var PeterAnimator = GetComponent<Animator>();

		character.SetNormalMode();

		if (character.IsSleeping) 
		{
			if (immediate) {
				PeterAnimator.CrossFade(SleepingState.SleepingStateHash, 0);
			}
			_stateMachine.changeState<SleepingState>();
		}
		else if (character.IsTired) 
		{
			if (immediate) {
				PeterAnimator.CrossFade(TiredState.TiredStateHash, 0);
			}
			_stateMachine.changeState<TiredState>();
		}
		else if (character.IsStarving) 
		{
			if (immediate) {
				PeterAnimator.CrossFade(HungryState.HungryStateHash, 0);
			}
			_stateMachine.changeState<HungryState>();
			
		}
		else 
		{
			if (immediate) {
				PeterAnimator.CrossFade(IdleState.IdleBreath, 0);
			}
			_stateMachine.changeState<IdleState>();
		}
	}


	
	void OnDestroy()
	{
		MessageManager.UnregisterListeners(this.gameObject);
	}

	#region LookAt
	
	/// <summary>
	/// Eye limits in degrees as (pitch, yaw). LookAtWithLimits allows half of each value either
	/// way, so 15 gives up to 7.5 degrees.
	/// </summary>
	public Vector3 eyeLookAtRange = new Vector3(15.0f, 15.0f);
	/// <summary>
	/// SmoothDamp time used to move lookAtInfluence between 0 and 1.
	/// </summary>
	public float lookAtBlendInTime = 0.25f;
	/// <summary>
	/// Multiplied by Time.deltaTime to give the head's Slerp step. At 5 and 60 fps the head moves
	/// about 8 percent of the remaining angle per frame.
	/// </summary>
	public float headDirectionLerpFactor = 5f;
	
	/// <summary>
	/// Set by LookAt and cleared at the end of every UpdateLookAt. A caller must therefore call
	/// LookAt every frame to keep the influence rising; once calls stop, the influence fades back
	/// to 0.
	/// </summary>
	private bool lookAtEnabled;
	private float lookAtInfluence;
	private float lookAtVel;
	private Quaternion lookAtRot;
	private Renderer[] allRenderers;

	public Transform head;
	public GameObject LeftEye;
	public GameObject RightEye;
	public float LastRandomIdle;

	float CurrentIdleTime;
	private float MinimumIdleScreenTimeToShowOverlay = 1; // Hardcoded for now
	public LightController LightController;
	private Message pokeMessage;


	/// <summary>
	/// Runs after the Animator has posed the bones this frame, so the look-at rotations are
	/// multiplied on top of that pose.
	/// </summary>
	void LateUpdate() {
		UpdateLookAt();
	}
	
	void UpdateLookAt() {
		// blend look at influence
		lookAtInfluence = Mathf.SmoothDamp(lookAtInfluence, lookAtEnabled ? 1 : 0, 
		                                   ref lookAtVel, lookAtBlendInTime);
		
		// reset rotation blending when lookAt is off
		if (Mathf.Approximately(lookAtInfluence, 0)) {
			// Once the influence has faded to zero, the stored head delta and the SmoothDamp
			// velocity restart from rest, so the next look-at begins from the animated pose.
			lookAtRot = Quaternion.identity;
			lookAtVel = 0;
		}
		
		// apply lookAt
		if (!Mathf.Approximately(lookAtInfluence, 0) && this.LeftEye != null && this.RightEye != null && head != null) {
			// apply as a delta on top of the animation
			lookAtRot = Quaternion.Slerp(lookAtRot, LookAtWithLimits(head, lookAtPosition, lookAtRange, 0.75f * lookAtInfluence), Time.deltaTime * headDirectionLerpFactor);
			// The head uses lookAtRange with 0.75 of the influence and is smoothed across frames
			// through lookAtRot. The eyes get the full influence with no smoothing.
			head.localRotation *= lookAtRot;
            this.LeftEye.transform.localRotation *= LookAtWithLimits(this.LeftEye.transform, lookAtPosition, eyeLookAtRange, lookAtInfluence);
            this.RightEye.transform.localRotation *= LookAtWithLimits(this.RightEye.transform, lookAtPosition, eyeLookAtRange, lookAtInfluence);
		}
		
		// reset if lookAt not enabled
		lookAtEnabled = false;	
	}
	
	/// <summary>
	/// Returns a rotation, local to node, that turns its forward axis toward point within limits.
	/// Yaw comes from rotating forward toward the point's horizontal direction by at most
	/// limits.y/2 degrees. The y component comes from rotating that horizontal direction toward the
	/// full direction by at most limits.x/2 degrees. With lookAtRange (35, 100) the head can turn
	/// up to 50 degrees sideways and 17.5 degrees up or down. factor then slerps from straight
	/// ahead, so a factor of 0 gives the identity rotation.
	/// </summary>
	Quaternion LookAtWithLimits(Transform node, Vector3 point, Vector3 limits, 
	                            float factor = 1f) {
		Vector3 localPoint = node.InverseTransformPoint(point).normalized;
		Vector3 limitedDir = Vector3.RotateTowards(
			Vector3.forward, 
			Vector3.Scale(localPoint, new Vector3(1,0,1)), 
			Mathf.Deg2Rad * limits.y * 0.5f, float.MaxValue);
		limitedDir.y = Vector3.RotateTowards(
			Vector3.Scale(localPoint, new Vector3(1,0,1)), 
			localPoint,
			Mathf.Deg2Rad * limits.x * 0.5f, float.MaxValue).y;
		limitedDir = Vector3.Slerp (Vector3.forward, limitedDir, factor);
		return Quaternion.LookRotation(limitedDir);
	}
	
	// public API

	public Vector3 lookAtRange = new Vector3(35, 100);
	Vector3 lookAtPosition;

	public void LookAt(Vector3 worldPosition) {
		lookAtEnabled = true;
		lookAtPosition = worldPosition;
	}
	#endregion


	/// <summary>
	/// Does nothing until GameModule.Instance exists and Awake has built the machine. VOPlaying is
	/// refreshed before the machine updates, so the states see the current voice-over status.
	/// </summary>
	void Update()
	{
		if(GameModule.Instance == null)
			return;

		if(_stateMachine == null)
		    return;

		animator.SetBool("VOPlaying",SoundManager.Instance.IsPlayingVO());
		
		_stateMachine.update(Time.deltaTime);

		// && binds tighter than ||. The idle state therefore counts only while CanInterupt holds,
		// whereas sleeping, hungry, tired or the IdleActions animation count unconditionally.
		if (_stateMachine.currentState == idleState && CanInterupt() ||
			_stateMachine.currentState == sleepingState ||
			_stateMachine.currentState == hungryState ||
			_stateMachine.currentState == tiredState ||
			animator.GetCurrentAnimatorStateInfo(0).NameHash() == IdleActions
			
		    )
		{
			// Queued overlays are released after MinimumIdleScreenTimeToShowOverlay seconds of
			// unbroken calm. At 1 second and 60 fps, the 60th qualifying frame shows them and
			// restarts the count. While a queue is already showing, the count keeps growing, and
			// any non-qualifying frame resets it.
			CurrentIdleTime += Time.deltaTime;
			if(CurrentIdleTime >= MinimumIdleScreenTimeToShowOverlay && 
			   !ScreenManager.Instance.IsShowingOverlayQueue())
			{
				ScreenManager.Instance.ShowAllQueuedOverlays();
				CurrentIdleTime = 0;
			}
		}
		else
		{
			CurrentIdleTime = 0;
		}

		UpdateTickle();
			
        // Each frame, copies the light controller's character ambient colour and directional
        // intensity into every cached material that has those shader properties.
        foreach(Renderer renderer in allRenderers)
        {
            Material[] materials = renderer.materials;
            foreach(Material mat in materials)
            {
                if(mat.HasProperty("_Ambient"))
                {
                    mat.SetColor("_Ambient", LightController.dayLightProp.characterAmbient);
                }
                if(mat.HasProperty("_DirectionalIntensity"))
                {
                    mat.SetFloat("_DirectionalIntensity", LightController.dayLightProp.characterDirectionalIntensity);
                }

            }
        }

	}


	/// <summary>
	/// In debug builds with animation logging enabled, draws the current state and whether the base
	/// layer is in IdleBreath.
	/// </summary>
	void OnGUI()
	{
		if (GameModule.DebugBuild && WelteTix.DebugLog.GetEnabled(WelteTix.DebugType.Animation))
		{
			GUI.skin.label.fontSize = Screen.width / 30;
			GUILayout.Label("current state: " + _stateMachine.currentState);

			GUILayout.Label("idle breath ? " + (_stateMachine.animator.GetCurrentAnimatorStateInfo(0).NameHash() == IdleBreath) );
		}
		
	}

	#region Gestures
	//disable warnings, as interruptable does not function now
	#pragma warning disable
	private bool touchLowerTorso;
	private bool touchUpperTorso;
	private bool touchLeftHand;
	private bool touchRightHand;
	/// <summary>
	/// tickleDuration measures the current fast-moving touch and is sent with the tickle message.
	/// tickleRewardDuration counts toward the next reward and restarts after each one.
	/// </summary>
	private float tickleDuration;
	private float tickleRewardDuration;
	/// <summary>
	/// heavyTickleTime is the number of seconds of tickling before a tickling state turns heavy.
	/// minTickleSpeed is the touch speed from InputUtility above which a press counts as tickling
	/// rather than a still touch.
	/// </summary>
	private float heavyTickleTime = 5f;
	private float minTickleSpeed = 100;
	#pragma warning restore

	public void FlagAsInteruptable()
	{
	}

	// --------------------------------------------------------------------
	public bool PlayTriggerAnim(string triggerName)
	{
		// Returns whether the tap was accepted. Taps are refused while IsClickInteractionBlocked
		// holds or the character is being tickled. In the hungry state the given trigger is
		// replaced by HungryPokeTrigger and OncharacterTapHungry is sent. In idle or the character
		// game state the given trigger is set and OnCharacterTap is sent. Any other state refuses
		// the tap, and accepted taps stamp LastRandomIdle with the current time.
		if (IsClickInteractionBlocked() || character.IsBeingTickled)
		{
			return false;
		}
		
		if (IsInHungryState())
		{
			LastRandomIdle = Time.time;
			animator.SetTrigger("HungryPokeTrigger");
			MessageManager.SendToListeners(new Message(this.gameObject, MessageID.OncharacterTapHungry));
			return true;
		}
		else if (IsInTheIdleState() || IsInCharacterGameState())
		{
			LastRandomIdle = Time.time;
			animator.SetTrigger(triggerName);
			MessageManager.SendToListeners(new Message(this.gameObject, MessageID.OnCharacterTap));
			return true;
		}

		
		return false;
	}
	public bool IsInTheIdleState()
	{
		return _stateMachine.currentState == idleState;
	}
	public bool IsInTiredState()
	{
		return _stateMachine.currentState == tiredState;
	}
	public bool IsInHungryState()
	{
		return _stateMachine.currentState == hungryState;
	}
	public bool IsInCharacterGameState()
	{
		return _stateMachine.currentState == characterGameState;
	}
	
	/// <summary>
	/// Acts only while a tutorial is playing. Clearing the flags makes the next UpdateTickle take
	/// its no-touch branch, which sends the tickle message if a tickle was under way and resets the
	/// timers.
	/// </summary>
	public void TutorialForceStopTickling()
	{
		if (TutorialManager.Instance != null && TutorialManager.Instance.IsPlayingTutorial)
		{
			touchLowerTorso = false;
			touchUpperTorso = false;
			touchLeftHand = false;
			touchRightHand = false;
		}
		
	}
	

    public void ForceEatingState()
    {
        _stateMachine.changeState<FeedingState>();
    }

    public void PlayFeedingOutro()
	{
        animator.SetTrigger(MecanimParams.TRG_FeedingOutro);
	}

	
	/// <summary>
	/// Chooses FoodSpecialReaction: 1 whenever a voice-over is given, otherwise 2 for special food
	/// and 0 for any other food. For example, Food_Special with vo null gives 2. FoodFilledMeUp
	/// takes the value of IsFull at the moment of the call.
	/// </summary>
	public void PlayAcceptFoodAnim(Actions foodType = Actions.Food_Normal, string vo = null)
	{
		LastRandomIdle = Time.time;
		
		int specialFoodReaction = 0 ;

		if( foodType == Actions.Food_Special)
			specialFoodReaction = (string.IsNullOrEmpty(vo)) ? 2 : 1;
		else
			specialFoodReaction = (string.IsNullOrEmpty(vo)) ? 0 : 1;


		SoundShot.PlaySoundShot(GameUISounds.SoundFXs.FoodWanted);
		SoundShot.PlaySoundShot(GameUISounds.SoundFXs.FoodEat);

		animator.SetInteger("FoodSpecialReaction", specialFoodReaction);
		animator.SetBool("FoodFilledMeUp", character.IsFull);
		animator.SetFloat("FoodReactionFloat", 0.0f);

		character.IsEating = true;
		character.EatingVO = vo;
		
		animator.SetBool("FoodAcceptedBool", true);

		character.IsEating = false;
	}
	
	/// <summary>
	/// DroppedOutsideMouth is true only for that reason and false for every other one.
	/// FoodAcceptedBool is set to false here, the opposite of PlayAcceptFoodAnim.
	/// </summary>
	public void PlayRejectFoodAnim(GameItem.RejectGameItemReason reasonForRejecting)
	{
		Debug.Log("PlayRejectFoodAnim ");
		Debug.Log("Reson for rejecting : " + reasonForRejecting);
		LastRandomIdle = Time.time;
		
		animator.SetBool("DroppedOutsideMouth", reasonForRejecting == GameItem.RejectGameItemReason.DroppedOutsideMouth);
		SoundShot.PlaySoundShot(GameUISounds.SoundFXs.FoodUnwanted);

		character.IsEating = true;
		animator.SetBool("FoodAcceptedBool", false);
		character.IsEating = false;
	}
	
	/// <summary>
	/// True only when no transition is pending, meaning the next state's hash is 0, and the base
	/// layer is in IdleBreath. Update uses this to decide whether time in the idle state counts.
	/// </summary>
	public bool CanInterupt()
	{
		var currentAnim = animator.GetCurrentAnimatorStateInfo(0);
		var nextAnim = animator.GetNextAnimatorStateInfo(0);
		
		bool nextIsEmpty = nextAnim.NameHash() == 0;
	    if (!nextIsEmpty) return false;

		return currentAnim.NameHash() == IdleBreath;
	}

	
	/// <summary>
	/// Random.Range with ints excludes the upper bound, so with count 1 the SoundBite index is 0.
	/// The trigger goes through PlayTriggerAnim, so the usual blocking applies.
	/// </summary>
	private void CharacterSoundBites()
	{
		int count = 1;
		int randomBite = UnityEngine.Random.Range(0, count);
		animator.SetInteger("SoundBite", randomBite);
		PlayTriggerAnim("SoundBiteTrigger");
	}
	
	/// <summary>
	/// Only the screen and the extreme-movement list block taps here. The hungry animations in
	/// InteractionBlacklist do not.
	/// </summary>
	private bool IsClickInteractionBlocked()
	{
		// Taps work only on the Character and Result screens.
		if (ScreenManager.Instance.CurrentScreen != ScreenType.CharacterScreen && ScreenManager.Instance.CurrentScreen!=ScreenType.ResultScreen)
		{
			return true;
		}
		
		var cur = _stateMachine.animator.GetCurrentAnimatorStateInfo(0).NameHash();
	
	    if (ExtremeMovementBlackList.Contains(cur))
        {
           DebugLog.Info("Tap Blocked by Poke", DebugType.Animation);
           return true;
        }
	    
		return false;
	}
	
	/// <summary>
	/// Each click handler maps a body part to an Animator trigger through PlayTriggerAnim. The
	/// press and release handlers only set the flags that UpdateTickle reads.
	/// </summary>
	public void OnClickLowerTorso()
	{
		PlayTriggerAnim("PokeBelly");
	}
	public void OnPressLowerTorso()
	{
		touchLowerTorso = true;
	}
	public void OnReleaseLowerTorso()
	{
		touchLowerTorso = false;
	}



	public void OnClickUpperTorso()
	{
		PlayTriggerAnim("PokeChest");
	}
	public void OnPressUpperTorso()
	{
		touchUpperTorso = true;
	}
	public void OnReleaseUpperTorso()
	{
		touchUpperTorso = false;
	}

	public void OnClickHead()
	{
		PlayTriggerAnim("PokeHead");
	}

	/// <summary>
	/// Bypasses PlayTriggerAnim, so tickling does not refuse it, no tap message is sent and
	/// LastRandomIdle is left unchanged. It fires only from the idle state, with GreetingType set
	/// to 0 before the trigger.
	/// </summary>
	public void OnClickHat()
	{
		if (IsClickInteractionBlocked())
		{
			return;
		}
		
		if (!IsInTheIdleState())
		{
			return;
		}

		animator.SetInteger("GreetingType", 0);
		animator.SetTrigger("GreetPlayer");
	}

	public void OnClickMouth()
	{
		PlayTriggerAnim("PokeHead");
	}
	public void OnClickLeftShoulder()
	{
		PlayTriggerAnim("PokeShoulder");
	}
	public void OnClickRightShoulder()
	{
		PlayTriggerAnim("PokeShoulder");
	}



	public void OnClickLeftHand()
	{
		PlayTriggerAnim("PokeLeftHand");
	}
	public void OnPressLeftHand()
	{
		touchLeftHand = true;
	}
	public void OnReleaseLeftHand()
	{
		touchLeftHand = false;
	}

	public void OnClickRightHand()
	{
		PlayTriggerAnim("PokeRightHand");
	}
	public void OnPressRightHand()
	{
		touchRightHand = true;
	}
	public void OnReleaseRightHand()
	{
		touchRightHand = false;
	}


	public void OnClickLeftFoot()
	{
		PlayTriggerAnim("PokeLeftFoot");
	}

	public void OnClickRightFoot()
	{
		if (IsClickInteractionBlocked())
		{
			return;
		}
		
		PlayTriggerAnim("PokeRightFoot");
	}

	public void OnClickRightEar()
	{
		PlayTriggerAnim("PokeEars");
	}
	public void OnClickLeftEar()
	{
		PlayTriggerAnim("PokeEars");
	}


	/// <summary>
	/// Runs each frame from Update. While any touch flag is set and the touch moves faster than
	/// minTickleSpeed, both timers grow and the checks below run in order. A slower touch ends the
	/// interaction with a message. With no touch, the flags and timers reset, after a message is
	/// sent if the character was being tickled.
	/// </summary>
	void UpdateTickle()
	{
		if (touchLowerTorso || touchUpperTorso || touchLeftHand || touchRightHand)
		{
			float touchMoveSpeed = InputUtility.Instance.GetTouchMoveSpeed();
			
			if(touchMoveSpeed > minTickleSpeed)
			{
				
				tickleDuration += Time.deltaTime;
				tickleRewardDuration += Time.deltaTime;

				// Once energy is spent, an ongoing tickle ends at once with its message, before
				// any other check runs.
				if (character.Energy <= 0.01f)
				{
					if (_stateMachine.currentState == ticklingState || _stateMachine.currentState == heavyTicklingState)
					{
						SendTickleOrStrokeMessage(tickleDuration);
						tickleDuration = 0;
						tickleRewardDuration = 0;
						character.IsBeingTickled = false;
						character.IsBeingHeavyTickled = false;
						LastRandomIdle = Time.time;
						return;
					}	
				}
				

				// In these cases tickling never starts. Time is only counted, and after 5.5
				// seconds the tickle flags and timers reset without any message.
				if (GameModule.Instance.IsInteractionConstrained ||
				    _stateMachine.currentState == tiredState || 
				    _stateMachine.currentState == sleepingState ||
				    _stateMachine.currentState == hungryState)
				{
					//if player is overtickling during these particular states, stop tickling - otherwise stop after heavytickling timer has passed
					if (tickleDuration >= 5.5f)
					{
						tickleDuration = 0;
						tickleRewardDuration = 0;
						character.IsBeingTickled = false;
						character.IsBeingHeavyTickled = false;
						LastRandomIdle = Time.time;
					}
					
					return;
				}
				
				// Past heavyTickleTime (5 s) of continuous tickling, an ongoing tickle becomes
				// heavy. For example, at 5.1 s in TicklingState, IsBeingHeavyTickled turns true.
				if (tickleDuration > heavyTickleTime)
				{
					if (_stateMachine.currentState == ticklingState || _stateMachine.currentState == heavyTicklingState)
					{
						character.IsBeingHeavyTickled = true;
						StopCoroutine("StopTicklingWithDelay");
					}
					
				}
				
				// Tickling starts only from the idle state, after more than half a second of fast
				// movement.
				if (tickleDuration > 0.5f && _stateMachine.currentState == idleState)
				{
					character.IsBeingTickled = true;
					StopCoroutine("StopTicklingWithDelay");
				}
				
				// Each time tickleRewardDuration reaches TickleTimeToGiveReward while tickling,
				// TickleInteractionPointsReward is subtracted from energy and a message is sent.
				// Only the reward timer restarts; tickleDuration keeps growing for the heavy
				// check.
				if (tickleRewardDuration >= character.TickleTimeToGiveReward)
				{
					if (_stateMachine.currentState == ticklingState || _stateMachine.currentState == heavyTicklingState)
					{
						Debug.Log("Reward for tickling :"+character.TickleInteractionPointsReward + " interaction points " + character.TickleXPReward + " XP");
						tickleRewardDuration = 0;
						
						character.AddEnergy(-character.TickleInteractionPointsReward);
						SendTickleOrStrokeMessage(tickleDuration);
					}
				}
			}
			else // no movement over one dingdong so stop everything and send interaction message
			{
				SendTickleOrStrokeMessage(tickleDuration);
				
				tickleDuration = 0;
				tickleRewardDuration = 0;
				character.IsBeingTickled = false;
				character.IsBeingHeavyTickled = false;
				LastRandomIdle = Time.time;
				return;
			}
		}
		else
		{
			// A release sends a message only when a tickle had actually begun, so short presses
			// that never reached tickling stay silent.
			if (character.IsBeingTickled || character.IsBeingHeavyTickled)
			{
				SendTickleOrStrokeMessage(tickleDuration);
				LastRandomIdle = Time.time;
			}

			tickleDuration = 0;
			tickleRewardDuration = 0;
			character.IsBeingTickled = false;
			character.IsBeingHeavyTickled = false;

		}
	}




	/// <summary>
	/// Waits two seconds, then clears the tickle flags and timers the same way the other end paths
	/// do.
	/// </summary>
	IEnumerator StopTicklingWithDelay()
	{
		yield return new WaitForSeconds(2);
		tickleDuration = 0;
		tickleRewardDuration = 0;
		character.IsBeingTickled = false;
		character.IsBeingHeavyTickled = false;
		LastRandomIdle = Time.time;
	}
	
	/// <summary>
	/// Sends the duration rounded to whole seconds. Mathf.RoundToInt rounds halves to even, so 2.5
	/// s sends 2 and 3.5 s sends 4.
	/// </summary>
	private void SendTickleOrStrokeMessage(float interactionTime)
	{    
		MessageManager.SendToListeners(new Message(this.gameObject, MessageID.OnCharacterTickle, Mathf.RoundToInt(interactionTime)));
	}

	public void OnTickleEnd()
	{

		MessageManager.SendToListeners(new Message(this.gameObject, MessageID.OnTickleEnd));

	}
	#endregion

    public void OnClickSwampDoor()
    {
		Debug.Log("Onclickdoor");
    }
	
	
	/// <summary>
	/// Random.Range with ints excludes the maximum, so CharacterType.Peter gets 7, 8 or 9 and
	/// Benjamin gets 0, 1 or 2. Any other type logs a warning and gets 0.
	/// </summary>
	private int GetRandomIdleIndex()
	{
		switch (character.GetCharacterType())
		{
		case CharacterType.Peter:
			return UnityEngine.Random.Range(7, 10);

		case CharacterType.Benjamin:
			return UnityEngine.Random.Range(0, 3);
		default:
			Debug.LogWarning("Unhandled character");
			break;
		}
		return 0;
	}
	
	/// <summary>
	/// Values run from 0 to 3 in declaration order and reach the Animator through GiveSpecialFood.
	/// </summary>
	public enum SpecialFood
	{
		NOT_WANT = 0,
		CAKE,
		WAFFLES,
		CHIMICHANGA
	}
	
	/// <summary>
	/// The enum value goes in as a float, e.g. WAFFLES as 2.0, before the trigger fires.
	/// </summary>
	public void GiveSpecialFood( SpecialFood food )
	{
		animator.SetFloat( MecanimParams.FLT_SpecialFoodType, (int)food );
		animator.SetTrigger ( MecanimParams.TRG_SpecialFood );
	}
	

	/// <summary>
	/// Fading takes 5 seconds to dim and 2 seconds to brighten. The immediate versions pass 0.
	/// </summary>
	public void TurnOffLights()
	{
		this.LightController.TurnOffLights(5f);
	}

	public void TurnOnLights()
	{
		this.LightController.TurnOnLights(2f);
	}

	public void TurnOffLightsImmediatly()
	{
		this.LightController.TurnOffLights(0);
	}

	public void TurnOnLightsImmediatly()
	{
		this.LightController.TurnOnLights(0);
	}


	public bool IsPlayingIdleAnimations()
	{
		AnimatorStateInfo stateInfo = this.animator.GetCurrentAnimatorStateInfo(0);
		return stateInfo.IsName("IdleBreath");
	}

	/// <summary>
	/// Clears WarnBool and subtracts the current character's PokeWarningInteractionReward from
	/// energy through AddEnergy.
	/// </summary>
	public void ProcessWarnXP()
	{
		animator.SetBool("WarnBool", false);
		character.AddEnergy(-GameModule.CurrentCharacter.PokeWarningInteractionReward);
	}
	
    public void ForceCharacterMiniGameState(CharacterMiniGameScreen.CharacterGameType gameType)
	{
		_stateMachine.changeState<CharacterGameState>();	
	}


    /// <summary>
    /// True for the hungry animations and for Dance and ShowTail. IsPlayingExtremeMovement checks
    /// only Dance and ShowTail.
    /// </summary>
    public bool IsInteractionBlockedByAnimation()
    {
        var cur = _stateMachine.animator.GetCurrentAnimatorStateInfo(0).NameHash();

        if (InteractionBlacklist.Contains(cur))
        {
            return true;
        }
        return false;
    }

	public bool IsPlayingExtremeMovement()
    {
       	var cur = _stateMachine.animator.GetCurrentAnimatorStateInfo(0).NameHash();

        if (ExtremeMovementBlackList.Contains(cur))
        {
            return true;
        }
        return false;
    }
	
}
