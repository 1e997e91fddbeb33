/*
 * Abstract Unity base component for a pet character. It exposes its CharacterData stats as 0–1
 * fractions, and the Add* methods take percentage points, clamp the result and broadcast
 * OnCharacterDataChanged. Awake registers message handlers by method name, loads this character's
 * CharacterData, hooks up lighting and registers the character as GameModule's current one;
 * OnDestroy removes the handlers. Animation, lights and body-part nodes are reached through a
 * ModelEventHandler fetched lazily. Minigame rewards are stored and applied later, while sleep and
 * tutorial changes write straight through to CharacterData. Subclasses override ConsumeItem,
 * TriggerAction and TriggerCustomAction.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;

public abstract class Character : MonoBehaviour
{
	/// <summary>
	/// Shared by IsTired (on Energy) and IsStarving (on Food), so both trip below 5%.
	/// </summary>
	public const float starvingThreshold = 0.05f; //5%
	public const float fullThreshold = 0.99f; //99%
	
	/// <summary>
	/// Key passed to CharacterDataManager in Awake to pick this character's data record.
	/// </summary>
	[SerializeField]
	private CharacterType characterType;
	
	public GameObject normalCamera;
	public GameObject feedingCamera;
	public bool IsPlayingCharacterGame;
	public bool IsBeingTickled;
	public float minTimeBetweenReactions = 3f;
	public bool IsPlayingMinigame;
	public bool IsBeingHeavyTickled;
	public bool IsPlayingScenarioAction;
	public float usefulThreshold = 0.994f;
	
	public float specialFoodVOTimeout = 15.0f;
	/// <summary>
	/// Starts at float.MinValue so that time elapsed since the last special food cue is huge before
	/// any cue has played.
	/// </summary>
	protected float lastSpecialFoodVOTime = float.MinValue;
	protected float lastReactionTime = 0;
	
	protected int lastSpecialAnimationFoodID = -1; // Tracks which special food animation got played last
	
	private GameItem lastItemUsed;	
	
	private bool PlayingWakeUpAudioSequence = false; //used so we don't spam the VO when the character wakes up.
	
	/// <summary>
	/// Pending rewards in percentage points, applied by ProcessLateEnergyAndFood; 0 means nothing
	/// is pending, and each Set call overwrites rather than adds.
	/// </summary>
	private int foodToProcess = 0;
	private int energyToProcess = 0;
	
	public enum AnimEvent
	{
		CHARACTER_GAME_READY,
		CHARACTER_GAME_START,
		CHARACTER_GAME_POSITIVE,
		CHARACTER_GAME_NEGATIVE,
		CHARACTER_GAME_FORCEPOSITIVE,
		CHARACTER_GAME_FORCENEGATIVE,
		CHARACTER_GAME_END,
		CONGRATULATE,
	}
	
	public CharacterType GetCharacterType()
	{
		return characterType;
	}
	
	private ModelEventHandler animationController;
	public ModelEventHandler ModelEventHandler
	{
		get
		{
			return animationController;
		}
	}
	
	public PlayAnimationAudio PlayAnimationAudio
	{
		get;
		private set;
	}
	
	/// <summary>
	/// Fetches the component on first use and caches it in animationController, which is also the
	/// field that LookAt, HeadTransform and SetLightController read directly.
	/// </summary>
	protected ModelEventHandler AnimationController 
	{
		get 
		{
			if(animationController == null)
			{
				animationController = GetComponent<ModelEventHandler>();
			}
			return animationController;
		}
	}
	
	//this saves info from the character minigame
	public void SetEnergyToProcessLater(int energy)
	{
		// Overwrites any earlier pending value.
		energyToProcess = energy;
	}
	
	//add food and energy if any. Call when minigame is over. Preferrably on minigame scene unload, to give the animations time to react.
	public void ProcessLateEnergyAndFood()
	{
		// Energy is applied before food; each step resets its own counter, so a second call adds
		// nothing.
		ProcessEnergyFromMiniGame();
		ProcessFoodFromMiniGame();
	}
	
	public void ProcessEnergyFromMiniGame()
	{
		if(energyToProcess != 0)
		{
			// The stored value goes through AddEnergy, so it is scaled by 0.01 and clamped like
			// any other energy change.
			AddEnergy(energyToProcess);
			energyToProcess = 0;
		}
	}
	
	//this saves info from the character game
	public void SetFoodToProcessLater(int food)
	{
		foodToProcess = food;
	}
	
	
	public void ProcessFoodFromMiniGame()
	{
		if(foodToProcess != 0)
		{
			AddFood(foodToProcess);
			foodToProcess = 0;
		}
	}

	/// <summary>
	/// Projects a node's world position through Camera.main into viewport space, then back out
	/// through the UI camera, giving a point on the UI plane with z forced to 0.
	/// </summary>
	public Vector3 GetUIWorldPositionOfCharacterBodyPart(BodyParts bodyPart)
	{
		Vector3 charBodyPart = Vector3.zero;
		
		switch(bodyPart)
		{
		case BodyParts.Head:
			charBodyPart = AnimationController.NoseNode.transform.position;
			break;
		case BodyParts.LowerTorso:
			charBodyPart = AnimationController.BellyNode.transform.position;
			break;
		case BodyParts.Mouth:
			charBodyPart = AnimationController.MouthNode.transform.position;
			break;
		// Unsupported parts project the world origin, not a fixed UI point.
		default:
			charBodyPart = Vector3.zero;
			break;
		}
		
		charBodyPart = Camera.main.WorldToViewportPoint(charBodyPart);
		charBodyPart = UICamera.mainCamera.ViewportToWorldPoint(charBodyPart);
		charBodyPart.z = 0f;
		return charBodyPart;
	}
	
	public virtual void Awake()
	{
		// Handlers are bound by method name strings, so renaming OnConsumeItem, OnRejectItem or
		// OnAnimationEvent silently breaks message delivery.
		MessageManager.RegisterListener(new Listener(MessageID.OnConsumeItemDoAction, gameObject, "OnConsumeItem"));
		MessageManager.RegisterListener(new Listener(MessageID.OnRejectItem, gameObject, "OnRejectItem"));
		MessageManager.RegisterListener(new Listener(MessageID.AnimEvent, gameObject, "OnAnimationEvent"));
		
		PlayAnimationAudio = GetComponent<PlayAnimationAudio>();
		
		// CharData has to be loaded before SetLightController below, because that call reads
		// IsSleeping; with no data IsSleeping reads false and the lights turn on.
		if (CharacterDataManager.Instance != null)
		{
			CharData = CharacterDataManager.Instance.GetCharacterData(GetCharacterType());
			if(CharData != null)
				CharData.LastTimeCharacterSelected = GameTimeManager.GetEpochTime();
		}
		
		// Going through the AnimationController property here also fills the cached
		// animationController field.
		if (CustomizationManager.Instance != null)
			SetLightController(CustomizationManager.Instance.GetLightController(), false);
		
		if (GameModule.Instance != null)
		{
			GameModule.Instance.SetCurrentCharacter(this);
		}
	}
	
	public void Start()
	{
		iTween.Init(gameObject);
	}
	
	private void OnRejectItem(Message message)
	{
		// The message source's GameObject carries the item; only food items trigger a reject
		// animation.
		GameItem item = message.Source.GetComponent<GameItem>();
		if (item != null && item.baseItem.IsFood)
		{
			// MessageValue must be the exact name of a RejectGameItemReason member; Enum.Parse
			// throws for any other string.
			GameItem.RejectGameItemReason reason = (GameItem.RejectGameItemReason)Enum.Parse(typeof(GameItem.RejectGameItemReason), message.MessageValue);
			AnimationController.PlayRejectFoodAnim(reason);
		}
	}
	
	private void OnConsumeItem(Message message)
	{
		GameItem item = message.Source.GetComponent<GameItem>();
		// Recorded before the null check, so LastItemUsed becomes null when the source has no
		// GameItem.
		lastItemUsed = item;
		if(item != null)
		{
			ConsumeItem(item);
		}
		else
		{
			Debug.LogError("Couldn't cast game object to GameItem object");
		}
	}
	
	
	/// <summary>
	/// Drives scripted tutorial states. When immediately is true, SetStateImmediatly is set after
	/// the switch so the animation jumps to the new state rather than blending.
	/// </summary>
	public virtual void TutorialSetState(TutorialCharacterState characterState, bool immediately = true)
	{
		switch(characterState)
		{
			case TutorialCharacterState.Grumpy:
				break;
			case TutorialCharacterState.Idle:
				break;
			case TutorialCharacterState.Hungry:
				// Writing CharData directly bypasses AddFood, so this case broadcasts
				// OnCharacterDataChanged itself.
				CharData.Food = 0f;
				MessageManager.SendToListeners(new Message(this.gameObject, MessageID.OnCharacterDataChanged));
				break;
			case TutorialCharacterState.Sleeping:
				CharData.Energy = 0.2f;
				CharData.Food = 0.1f;
				CharData.Custom = 1f;
				// Set after Energy, so the awake-to-sleep conversion in CharacterData.IsSleeping
				// reads the energy timestamps that were just written.
				IsSleeping = true;
				MessageManager.SendToListeners(new Message(this.gameObject, MessageID.OnCharacterDataChanged));
				break;
			case TutorialCharacterState.Tired:
				// -100 points minus any current value clamps to 0; AddEnergy sends the change
				// message itself.
				AddEnergy(-100);
				break;
			case TutorialCharacterState.ExitTutorial:
				ScreenManager.Instance.DestroyInfoOverlay();
                ScreenManager.Instance.DestroyTutorialGuideOverlay();
            
				// ExitTutorial removes both tutorial overlays, then lets CharacterDataManager set
				// up this character's data.
				CharacterDataManager.Instance.SetupDataForTutorialIfNeeded(GetCharacterType());
				break;
			case TutorialCharacterState.PlaySoundBite0Animation:
				AnimationController.GiveRewardPoking = false;
				// The SoundBite integer is set before the trigger fires, so the animator already
				// has the variant when it transitions.
				AnimationController.animator.SetInteger("SoundBite", 0);
				AnimationController.PlayTriggerAnim("SoundBiteTrigger");
				break;
			case TutorialCharacterState.PlaySoundBite1Animation:
				AnimationController.GiveRewardPoking = false;
				AnimationController.animator.SetInteger("SoundBite", 1);
				AnimationController.PlayTriggerAnim("SoundBiteTrigger");
				break;
			case TutorialCharacterState.PlaySoundBite4Animation:
				AnimationController.GiveRewardPoking = false;
				AnimationController.animator.SetInteger("SoundBite", 4);
				AnimationController.PlayTriggerAnim("SoundBiteTrigger");
				break;
			case TutorialCharacterState.StopTickling:
				AnimationController.TutorialForceStopTickling();
				break;
		}
		//force zero-exit animation, ignore transitions
		if(immediately)			
			AnimationController.SetStateImmediatly = true;
	}
	
	public GameItem LastItemUsed 
	{ get 
	  {
			return lastItemUsed;
	  }
	}

	public virtual void TriggerAction(Actions action, GameItem item = null) { }

	public abstract void TriggerCustomAction();
	
	protected virtual void ConsumeItem(GameItem item)
	{
	}
	
	public void OnDestroy()
	{
		MessageManager.UnregisterListeners(gameObject);
	}
	
	/// <summary>
	/// The alarm plays on every call. The voice line is skipped during a tutorial or while an
	/// earlier sequence is still running, and the flag stays set until the clip ends, so quick
	/// repeated wake-ups can't stack voices.
	/// </summary>
	private IEnumerator PlayWakeUpAudioSequence()
	{
		NGUITools.PlaySound(AnimationController._AlarmSFX);
		
		if(PlayingWakeUpAudioSequence || (TutorialManager.Instance != null && TutorialManager.Instance.IsPlayingTutorial))
			yield break;
				
		PlayingWakeUpAudioSequence = true;
		
		yield return new WaitForSeconds(1.2f);
		
		int NumVO = AnimationController._WakeUpVO.Length;
		// Random.Range with integers excludes the upper bound, so the index falls between 0 and
		// NumVO-1.
		AudioClip wakeUpVO = AnimationController._WakeUpVO[UnityEngine.Random.Range(0, NumVO)];
		
		NGUITools.PlaySound(wakeUpVO);
		yield return new WaitForSeconds(wakeUpVO.length);
		
		PlayingWakeUpAudioSequence = false;
	}

	/// <summary>
	/// Acts on GameModule.CurrentCharacter, not necessarily this object, and unlike ToggleSleep it
	/// sends no wake-up message and plays no audio.
	/// </summary>
	public void WakeUpWithoutSound()
	{
		AnimationController.SetStateImmediatly = false;	
		
		if (GameModule.CurrentCharacter != null)
		{
			GameModule.CurrentCharacter.IsSleeping = false;
			Debug.Log("Toggle Sleep! " + GameModule.CurrentCharacter.IsSleeping);
		}
	}
		
	public virtual void ToggleSleep()
	{
		// Cleared so the sleep or wake change animates through its transitions.
		AnimationController.SetStateImmediatly = false;
		
		if (GameModule.CurrentCharacter != null)
		{
			GameModule.CurrentCharacter.IsSleeping = !GameModule.CurrentCharacter.IsSleeping;
			Debug.Log("Toggle Sleep! " + GameModule.CurrentCharacter.IsSleeping);
			
			if (GameModule.CurrentCharacter.IsSleeping)
			{
				MessageManager.SendToListeners(new Message(this.gameObject, MessageID.CharacterFallAsleep));
			}
			else
			{
				// Waking starts the alarm and voice coroutine on this component and broadcasts
				// CharacterWakeUp; falling asleep only broadcasts CharacterFallAsleep.
				StartCoroutine(PlayWakeUpAudioSequence());
				MessageManager.SendToListeners(new Message(this.gameObject, MessageID.CharacterWakeUp));
			}
		}
	}
	
	/// <summary>
	/// Energy is checked first. For example, with Energy full and Food at 0.5, an item with
	/// rewardFood 10 is useful; with both at or above 0.994, no item is.
	/// </summary>
	public bool IsItemUseful(BaseItem baseItem)
	{
		if(Energy < usefulThreshold && baseItem.rewardEnergy > 0)
		{
			return true;	
		}
		else if(Food < usefulThreshold && baseItem.rewardFood > 0)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	private GameItem currentItem;
	protected BaseItem currentBaseItem;
	
	/// <summary>
	/// Assigning null clears currentItem but leaves currentBaseItem pointing at the last non-null
	/// item's baseItem.
	/// </summary>
	public GameItem CurrentItem
	{
		get
		{
			return currentItem;
		}
		set
		{
			currentItem = value;
			if(value != null)
			{
				currentBaseItem = value.baseItem;
			}
		}
	}
	
	/// <summary>
	/// Resets the random-idle timer to now and clears the game and tickle flags.
	/// </summary>
	public virtual void SetNormalMode(){
			AnimationController.LastRandomIdle = Time.time;
	
			IsPlayingCharacterGame = false;
			IsBeingTickled = false;
			IsPlayingMinigame = false;
			
			IsPlayingCharacterGame = false;
			IsBeingHeavyTickled = false;

	}
	
	public virtual void SetSceneGameMode(){}
	
	//======================================
	
	public void SetLightController(LightController lightController, bool forceOn = false)
	{
		// Using the property here caches animationController for the two lines after it. When
		// asleep the lights are switched off unless forceOn is set.
		AnimationController.LightController = lightController;
		
		// Don't toggle on when going to sleep, toggles on as fade in is handled in the animation controller
		if(!IsSleeping || forceOn)
			animationController.TurnOnLightsImmediatly();
		else
			animationController.TurnOffLightsImmediatly();
	}

	public virtual void GreetPlayer(){}
	
	public bool IsUnlocked 
	{ get 
	  {
		return Player.Instance.IsCharacterAvailable(GetCharacterType());
	  }
	}

	/// <summary>
	/// Adding ±100 points clamps each stat to a bound. A sleeping character is woken with an
	/// immediate state change and a CharacterWakeUp message.
	/// </summary>
	public void Debug_RestoreEnergyFoodInteract()
	{
	 	AddEnergy(100);
		AddFood(100);
		AddInteract(-100);
		AddCustom1(100);
		
		if(IsSleeping)
		{
			// The component is looked up again with GetComponent and null-checked, instead of
			// going through the AnimationController property.
			ModelEventHandler animController = GetComponent<ModelEventHandler>();
			if(animController != null)
				animController.SetStateImmediatly = true;
			 
			IsSleeping = false;
			
			MessageManager.SendToListeners(new Message(this.gameObject, MessageID.CharacterWakeUp));
		}
	}
	
	/// <summary>
	/// Drains energy, food and custom to 0. A sleeping character is woken without the
	/// immediate-state flag, so the wake transition animates.
	/// </summary>
	public void Debug_ResetEnergyFoodInteract()
	{
	 	AddEnergy(-100);
		AddFood(-100);
		AddInteract(100);
		AddCustom1(-100);
		
		if(IsSleeping)
		{
			IsSleeping = false;

			MessageManager.SendToListeners(new Message(this.gameObject, MessageID.CharacterWakeUp));
		}
	}
	
	public void LookAt(Vector3 worldPosition)
	{
		animationController.LookAt(worldPosition);
	}
	
	//==========================CHARACTER STATS==============================
	private CharacterData CharData = null;
	
	public int _Anger = 0;
	public float Anger
	{
		get
		{
			return (_Anger * 0.01f);
		}
		set
		{
		}
	}
	
	public float Interact
	{ get
	  {
			if(CharData != null)
				return CharData.Interact;
			else
				return 0.0f;
	  }
	}
	
	/// <summary>
	/// Food and Energy fall back to 1 (full) when CharData is missing, while Interact and Custom
	/// fall back to 0, so a character without data is never hungry or tired.
	/// </summary>
	public float Food
	{ get
	  {
			if(CharData != null)
				return CharData.Food;
			else
				return 1.0f;
	  }
	}
	
	public float Energy
	{ get
	  {
			if(CharData != null)
				return CharData.Energy;
			else
				return 1.0f;
	  }
	}

	public float Custom
	{ get
	  {
			if(CharData != null)
				return CharData.Custom;
			else
				return 0.0f;
	  }
	}
	
	public float TickleTimeToGiveReward
	{ get
	  {
			if(CharData != null)
				return CharData.TickleTimeToGiveReward;
			else
				return 10f;
	  }
	}
	
	public int TickleInteractionPointsReward
	{ get
	  {
			if(CharData != null)
				return CharData.TickleInteractionPointsReward;
			else
				return 0;
	  }
	}
	
	public int TickleXPReward
	{ get
	  {
			if(CharData != null)
				return CharData.TickleXPReward;
			else
				return 0;
	  }
	}
	
	public int PokeHeadInteractionReward
	{ get
	  {
			if(CharData != null)
				return CharData.PokeHeadInteractionReward;
			else
				return 0;
	  }
	}
	
	public int PokeHeadXpReward
	{ get
	  {
			if(CharData != null)
				return CharData.PokeHeadXpReward;
			else
				return 0;
	  }
	}
	
	public int PokeEarsInteractionReward
	{ get
	  {
			if(CharData != null)
				return CharData.PokeEarsInteractionReward;
			else
				return 0;
	  }
	}
	
	public int PokeEarsXpReward
	{ get
	  {
			if(CharData != null)
				return CharData.PokeEarsXpReward;
			else
				return 0;
	  }
	}
	
	public int PokeMouthInteractionReward
	{ get
	  {
			if(CharData != null)
				return CharData.PokeMouthInteractionReward;
			else
				return 0;
	  }
	}
	
	public int PokeMouthXpReward
	{ get
	  {
			if(CharData != null)
				return CharData.PokeMouthXpReward;
			else
				return 0;
	  }
	}
	
	public int PokeUpperTorsoInteractionReward
	{ get
	  {
			if(CharData != null)
				return CharData.PokeUpperTorsoInteractionReward;
			else
				return 0;
	  }
	}
	
	public int PokeUpperTorsoXpReward
	{ get
	  {
			if(CharData != null)
				return CharData.PokeUpperTorsoXpReward;
			else
				return 0;
	  }
	}
	
	public int PokeLowerTorsoInteractionReward
	{ get
	  {
			if(CharData != null)
				return CharData.PokeLowerTorsoInteractionReward;
			else
				return 0;
	  }
	}
	
	public int PokeLowerTorsoXpReward
	{ get
	  {
			if(CharData != null)
				return CharData.PokeLowerTorsoXpReward;
			else
				return 0;
	  }
	}
	
	public int PokeLeftShoulderInteractionReward
	{ get
	  {
			if(CharData != null)
				return CharData.PokeLeftShoulderInteractionReward;
			else
				return 0;
	  }
	}
	
	public int PokeLeftShoulderXpReward
	{ get
	  {
			if(CharData != null)
				return CharData.PokeLeftShoulderXpReward;
			else
				return 0;
	  }
	}
	
	public int PokeLeftHandInteractionReward
	{ get
	  {
			if(CharData != null)
				return CharData.PokeLeftHandInteractionReward;
			else
				return 0;
	  }
	}
	
	public int PokeLeftHandXpReward
	{ get
	  {
			if(CharData != null)
				return CharData.PokeLeftHandXpReward;
			else
				return 0;
	  }
	}
	
	public int PokeRightShoulderInteractionReward
	{ get
	  {
			if(CharData != null)
				return CharData.PokeRightShoulderInteractionReward;
			else
				return 0;
	  }
	}
	
	public int PokeRightShoulderXpReward
	{ get
	  {
			if(CharData != null)
				return CharData.PokeRightShoulderXpReward;
			else
				return 0;
	  }
	}
	
	public int PokeRightHandInteractionReward
	{ get
	  {
			if(CharData != null)
				return CharData.PokeRightHandInteractionReward;
			else
				return 0;
	  }
	}
	
	public int PokeRightHandXpReward
	{ get
	  {
			if(CharData != null)
				return CharData.PokeRightHandXpReward;
			else
				return 0;
	  }
	}
	
	public int PokeLeftKneeInteractionReward
	{ get
	  {
			if(CharData != null)
				return CharData.PokeLeftKneeInteractionReward;
			else
				return 0;
	  }
	}
	
	public int PokeLeftKneeXpReward
	{ get
	  {
			if(CharData != null)
				return CharData.PokeLeftKneeXpReward;
			else
				return 0;
	  }
	}
	
	public int PokeLeftFootInteractionReward
	{ get
	  {
			if(CharData != null)
				return CharData.PokeLeftFootInteractionReward;
			else
				return 0;
	  }
	}
	
	public int PokeLeftFootXpReward
	{ get
	  {
			if(CharData != null)
				return CharData.PokeLeftFootXpReward;
			else
				return 0;
	  }
	}
	
	public int PokeRightKneeInteractionReward
	{ get
	  {
			if(CharData != null)
				return CharData.PokeRightKneeInteractionReward;
			else
				return 0;
	  }
	}
	
	public int PokeRightKneeXpReward
	{ get
	  {
			if(CharData != null)
				return CharData.PokeRightKneeXpReward;
			else
				return 0;
	  }
	}
	
	public int PokeRightFootInteractionReward
	{ get
	  {
			if(CharData != null)
				return CharData.PokeRightFootInteractionReward;
			else
				return 0;
	  }
	}
	
	public int PokeRightFootXpReward
	{ get
	  {
			if(CharData != null)
				return CharData.PokeRightFootXpReward;
			else
				return 0;
	  }
	}
	
	public int PokeAsleepInteractionReward
	{ get
	  {
			if(CharData != null)
				return CharData.PokeAsleepInteractionReward;
			else
				return 0;
	  }
	}
	
	public int PokeAsleepXpReward
	{ get
	  {
			if(CharData != null)
				return CharData.PokeAsleepXpReward;
			else
				return 0;
	  }
	}
	
	public int MaxEnergyForPotion
	{ get
	  {
			if(CharData != null)
				return CharData.MaxEnergyForPotion;
			else
				return 0;
	  }
	}
	
	public int MaxFoodForPotion
	{ get
	  {
			if(CharData != null)
				return CharData.MaxFoodForPotion;
			else
				return 0;
	  }
	}
	
	public int PokeWarningXpReward
	{ get
	  {
			if(CharData != null)
				return CharData.PokeWarningXpReward;
			else
				return 0;
	  }
	}
	
	public int PokeWarningInteractionReward
	{ get
	  {
			if(CharData != null)
				return CharData.PokeWarningInteractionReward;
			else
				return 0;
	  }
	}
	
	public int PokesToWarn
	{ get
	  {
			if(CharData != null)
				return CharData.PokesToWarn;
			else
				return 0;
	  }
	}
	
	 
	public bool CharacterDataIsReady
	{
		get
		{
			return (CharData != null) ? true : false;
		}	
	}
	
	public bool IsDataLoaded
	{
		get
		{
			return (CharData != null);
		}
	}
	
	public bool IsFull
	{ 
		get
		{
			return Food >= fullThreshold;
		}
	}
	public bool IsTired
	{ 
		get
		{
			
			return Energy < starvingThreshold;
		}
	}
	/// <summary>
	/// Starving also needs the current screen to be neither feeding nor the character minigame,
	/// with no screen transition running; it reads ScreenManager.Instance without a null check.
	/// </summary>
	public bool IsStarving
	{
	 	get
		{
			return (Food < starvingThreshold
			        && ScreenManager.Instance.CurrentScreen != ScreenType.FeedingScreen
			        && ScreenManager.Instance.CurrentScreen != ScreenType.CharacterMiniGameScreen
			        && ScreenManager.Instance.IsTransitioningScreen == false);
		}
	}
	
	/// <summary>
	/// True at or below 15%, using a fixed value rather than the thresholds above.
	/// </summary>
	public bool IsCustomEmpty
	{
		get
		{
			return Custom <= 0.15f;
		}
	}
	
	public bool IsSleeping
	{
		get
		{
			if(CharData == null)
				return false;
			else
				return CharData.IsSleeping;
		}
		// Writes CharData without a null check, unlike the getter.
		set
		{
			CharData.IsSleeping = value;
		}
		
	}
	
	/// <summary>
	/// Input is in percentage points: with Food at 0.9, AddFood(25) gives 0.9 + 0.25 = 1.15, which
	/// is clamped to 1.0. AddEnergy does the same with Energy.
	/// </summary>
	public virtual void AddEnergy(int energy)
	{
		float result = Mathf.Clamp01(Energy + ((float)(energy*0.01f)));
		CharData.Energy = result;
		MessageManager.SendToListeners(new Message(this.gameObject, MessageID.OnCharacterDataChanged));
	}

	
	private void EnergyUpdateCallBack(float val)
	{
		CharData.Energy = val;
	}
	
	/// <summary>
	/// CharData.Food turns the clamped fraction into a future empty timestamp.
	/// </summary>
	public virtual void AddFood(int food)
	{
		float result = Mathf.Clamp01(Food + ((float)(food*0.01f)));
		CharData.Food = result;
		
		MessageManager.SendToListeners(new Message(this.gameObject, MessageID.OnCharacterDataChanged));
	}
	
	public virtual bool AddInteract(int interaction, int xpGained = 0)
	{
		CharData.Interact = Mathf.Clamp01(Interact + ((float)(interaction*0.01f)));
		MessageManager.SendToListeners(new Message(this.gameObject, MessageID.OnCharacterDataChanged));

		return false;
	}
	
	/// <summary>
	/// A negative input lowers Custom; the result is clamped to 0..1 before CharData turns it into
	/// a TimeCustomFull timestamp.
	/// </summary>
	public virtual void AddCustom1(int custom1)
	{
		float result = Mathf.Clamp01(Custom + ((float)(custom1*0.01f)));
		CharData.Custom = result;
		
		MessageManager.SendToListeners(new Message(this.gameObject, MessageID.OnCharacterDataChanged));
	}
	
	/// <summary>
	/// Takes a fraction, not percentage points: SetCustom1(0.4f) stores 0.4.
	/// </summary>
	public void SetCustom1(float custom)
	{
		CharData.Custom = Mathf.Clamp01(custom);
		MessageManager.SendToListeners(new Message(this.gameObject, MessageID.OnCharacterDataChanged));	
	}
	
	/// <summary>
	/// A negative result means the food timestamp is already in the past.
	/// </summary>
	public int GetSecondsTillFoodEmpty()
	{
		return CharData.TimeFoodEmpty - GameTimeManager.GetEpochTime();
	}
	
	/// <summary>
	/// Returns -1 while awake, because only the sleeping timeline fills energy.
	/// GetSecondsTillEnergyEmpty mirrors this and returns -1 while asleep.
	/// </summary>
	public int GetSecondsTillEnergFull()
	{
		if(IsSleeping)
			return CharData.TimeEnergyFull - GameTimeManager.GetEpochTime();
		
		return -1;
	}
	
	public int GetSecondsTillEnergyEmpty()
	{
		if(!IsSleeping)
			return CharData.TimeEnergyEmpty - GameTimeManager.GetEpochTime();
		
		return -1;
	}
	
	public int GetSecondsTillCustomFull()
	{
		return CharData.TimeCustomFull - GameTimeManager.GetEpochTime();
	}
	
	public bool IsEating
	{
		get
		{
			return eating;
		}
		set
		{
			eating = value;
			// Setting true clears EatingVO, so a special eating cue has to be assigned after
			// IsEating is set.
			if(eating)
			{
				EatingVO = null;
				AnimationController.ForceEatingState();
			}
		}
	}
	
	// Special dialogue while eating for certain gifts
	public string EatingVO
	{
		get
		{
			return eatingVO;
		}
		set
		{
			eatingVO = value;
		}
	}
	
	private bool eating = false;
	private string eatingVO = null; // <-- Special eating cue for 'gifts'
	
	private bool _muteSpeech = false;

	/// <summary>
	/// Muting stops any voice line already playing through SoundManager; unmuting stops nothing and
	/// starts nothing.
	/// </summary>
	public bool MuteSpeech 
	{ 
		set
		{
			_muteSpeech = value;
			// If we're being silenced - we need to stop whatever is currently playing
			if(_muteSpeech)
				SoundManager.Instance.StopVO();
		}
		get
		{
			return _muteSpeech;
		}
	}
	
	//============================================================
	public virtual bool IsBusy()
	{				
		// Not busy when idle and interruptible, or when in the tired or hungry state even if that
		// animation can't be interrupted.
		return !((AnimationController.IsInTheIdleState() && AnimationController.CanInterupt()) ||
		         AnimationController.IsInTiredState() || AnimationController.IsInHungryState());
	}

	/*
	 * Some animations won't be interrupted (by other animations) because of gameplay,
	 * so we need to prevent other actions like feeding, etc. Most used by CharacterAreaGUI
	 */
	public bool IsInteractionBlockedByAnimation()
	{
		return AnimationController.IsInteractionBlockedByAnimation();
	}
	
	public bool IsPlayingExtremeMovement()
	{
		return AnimationController.IsPlayingExtremeMovement();
	}
	
	public virtual void OnAnimationEvent(Message message)
	{
		
	}
	
	/// <summary>
	/// Plays only when an EatingVO cue is set, and stamps lastSpecialFoodVOTime with the current
	/// time.
	/// </summary>
	public void OnPlaySpecialFoodVO()
	{
			if(string.IsNullOrEmpty(EatingVO) == false)
			{
				PlayAnimationAudio.PlayAudio(EatingVO, false);
				lastSpecialFoodVOTime = Time.time;
			}
	}
	
	/// <summary>
	/// -1 matches the initial value, meaning no special food animation is recorded.
	/// </summary>
	public void ResetLastSpecialAnimationFoodID()
	{
		lastSpecialAnimationFoodID = -1;
	}
	
	public Transform HeadTransform()
	{
		return animationController.head;
	}
}
