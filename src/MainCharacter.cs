/*
 * Character subclass that turns messages, item actions and animation events into animator calls on
 * ModelEventHandler. Awake registers handlers so that taps, gauge toggles, farts, entering the
 * hungry or tired states, level-ups and stickers all clear IsPlayingScenarioAction, which the
 * state classes read. ConsumeItem queues rewards for mini-game items and runs TriggerAction for
 * the item's actions. OnAnimationEvent parses the message text into an AnimEvent and drives the
 * character-game triggers, rate-limiting reactions that are not forced.
 */
using UnityEngine;

public class MainCharacter : Character {
	
	public override void Awake()
	{
	
		base.Awake();

		// These handlers are named by string and must match the method names below.
		MessageManager.RegisterListener(new Listener(MessageID.OnGenericTap, base.gameObject, "ShrekTaped"));
		MessageManager.RegisterListener(new Listener(MessageID.EnergyGaugeToggle, base.gameObject, "GaugesInteracted"));
		MessageManager.RegisterListener(new Listener(MessageID.ItemsGaugeToggle, base.gameObject, "GaugesInteracted"));


		MessageManager.RegisterListener(new Listener(MessageID.OnCharacterFart, base.gameObject, "ShrekTaped"));

		MessageManager.RegisterListener(new Listener(MessageID.OnEnterHungryState, base.gameObject, "CancelScenarioAction"));
		MessageManager.RegisterListener(new Listener(MessageID.OnEnterTiredState, base.gameObject, "CancelScenarioAction"));
		MessageManager.RegisterListener(new Listener(MessageID.OnLevelUp, base.gameObject, "CancelScenarioAction"));
		
		
		MessageManager.RegisterListener(new Listener(MessageID.OnPlayerReceivedSticker, base.gameObject, "CancelScenarioAction"));
		
		// This listener passes a delegate rather than a method name.
		MessageManager.RegisterListener(MessageID.OnConsumeItemDoAction, base.gameObject, HandleAteItem);
	
  

	}

	public void OnEnable()
	{
		// Needs Camera.main to carry a ParralaxCameraEffect; it moves the camera to the
		// normalCamera transform.
		Camera.main.gameObject.GetComponent<ParralaxCameraEffect>().SetNewPosition(normalCamera.transform, false);
	}

	public override void ToggleSleep()
	{
		// IdleState moves to sleep when CanInterupt() or SetStateImmediatly holds. Clearing the
		// flag makes a sleep toggled from idle wait until CanInterupt() allows it.
		AnimationController.SetStateImmediatly = false; 
		base.ToggleSleep();
	}

	public override void TriggerCustomAction()
	{
		AnimationController.OnClickLowerTorso();
	}

	public override void TriggerAction(Actions action, GameItem item = null)
	{
		switch(action)
		{
			// These cases read item.baseItem, so they need a non-null item. A voice line plays
			// when CanPlayAudio allows VOString in LeastUsed mode with 30 and specialFoodVOTimeout
			// has passed since lastSpecialFoodVOTime.
			case Actions.Food_Normal:
			case Actions.Food_Special:

                // Play the audio only if they havent heard it in the last X times
                // and enough time has passed.
				if (PlayAnimationAudio.CanPlayAudio(item.baseItem.VOString, 
                        global::PlayAnimationAudio.ESelectionMode.LeastUsed, 
                        30) && Time.time > lastSpecialFoodVOTime +  specialFoodVOTimeout)
				{
                    AnimationController.PlayAcceptFoodAnim(action, item.baseItem.VOString);

				}
                else
                {
                        // next special is for the same animation as last, play a normal aseting foog animation
                    if (action == Actions.Food_Special && (item.baseItem.id16 == lastSpecialAnimationFoodID)) {
                        // The same special food as the last silent special gets the normal
                        // accepting animation instead.
                        AnimationController.PlayAcceptFoodAnim(Actions.Food_Normal);
                    }
					else if (action == Actions.Food_Special){ // Play anymal with no audio 

						AnimationController.PlayAcceptFoodAnim(action);
						// Record this id so that a repeat of the same special food falls back to
						// the normal animation.
						lastSpecialAnimationFoodID = item.baseItem.id16; // mark this id so the next animation is diffent
					}

					else
					{
						AnimationController.PlayAcceptFoodAnim(action);

					}
                }
				break;

			case Actions.Feeding_Outro:
				AnimationController.PlayFeedingOutro();
				break;

			case Actions.EnterMiniGame_MusicBox:

				// Setting IsPlayingCharacterGame makes the idle and hungry reason() checks switch
				// to CharacterGameState. The other mini-games below only open the screen.
				IsPlayingCharacterGame = true;
                ScreenManager.Instance.SetScreen(ScreenType.CharacterMiniGameScreen, item.baseItem.id16);
				Debug.Log ("This item animations are handled by Animation event messages");
			
				break; 			

			// All of these cases fall through to open the mini-game screen with the item's id16.
			case Actions.EnterMiniGame_LilysLadybird:
			case Actions.EnterMiniGame_VegetableRaid:
			case Actions.EnterMiniGame_MatchItems:
				
			case Actions.EnterMiniGameActivity_PlayBlocks:
			case Actions.EnterMiniGameActivity_Train:
			case Actions.EnterMiniGameActivity_Balloons:
			case Actions.EnterMiniGameActivity_Bowling:

			case Actions.EnterMiniGame_MatchCharacters:

			case Actions.EnterMiniGame_VegetableRaidMrTod:

                ScreenManager.Instance.SetScreen(ScreenType.CharacterMiniGameScreen, item.baseItem.id16);
				break;
			// Food_Boost_XP has no effect here; listing it keeps it out of the default warning.
			case Actions.Food_Boost_XP:

				break;
		
			default:
				Debug.LogWarning ("MainCharacter doesn't use this item or its not implemented "+ action);
				break;
		}
	}

	protected override void ConsumeItem(GameItem item)
	{
		if (item == null)
		{
			return;
		}
		Debug.Log ("Consuming Item " + item.name );


       

        // Mini-game objects hand their energy and food rewards to the current character to be
        // processed later.
        if (item.baseItem.itemType == BaseItem.ItemType.MiniGameObjects)
        {
			GameModule.CurrentCharacter.SetEnergyToProcessLater(item.baseItem.rewardEnergy);
			GameModule.CurrentCharacter.SetFoodToProcessLater (item.baseItem.rewardFood);
        }

	

		// Actions run in list order; an item with an empty action list triggers nothing.
		foreach(Actions action in item.baseItem.actions)
		{
			TriggerAction(action, item);
		}
	}

	public override void OnAnimationEvent(Message message)
	{
		// Enum.Parse throws when MessageValue is not the exact name of an AnimEvent member.
		Character.AnimEvent eventRef = 
			(Character.AnimEvent)System.Enum.Parse(typeof(Character.AnimEvent), message.MessageValue);
		
		switch(eventRef)
		{
			case Character.AnimEvent.CHARACTER_GAME_READY:
			
				IsPlayingCharacterGame = true;
				AnimationController.animator.SetTrigger( ModelEventHandler.CharacterGameParams.TRG_CharacterGamePlay );
			
				break;
			
			case Character.AnimEvent.CHARACTER_GAME_START:

				IsPlayingCharacterGame = true;
				AnimationController.animator.SetBool( ModelEventHandler.CharacterGameParams.BOOL_CharacterGameIsPlaying, true );

				break;
			
			case Character.AnimEvent.CHARACTER_GAME_END:

				IsPlayingCharacterGame = false;
				AnimationController.animator.SetBool( ModelEventHandler.CharacterGameParams.BOOL_CharacterGameIsPlaying, false );
				 
				break;
			
			case Character.AnimEvent.CHARACTER_GAME_NEGATIVE:

				// Unforced reactions are rate-limited. With lastReactionTime 10 and
				// minTimeBetweenReactions 2, a call at 11 is ignored and one at 12.5 fires. The
				// forced variants fire every time but still reset the timer.
				if (Time.time > lastReactionTime + minTimeBetweenReactions) 
				{
				
					AnimationController.animator.SetTrigger( ModelEventHandler.CharacterGameParams.TRG_CharacterGameNegative );
					lastReactionTime = Time.time;
				}
				
				break; 

			case Character.AnimEvent.CHARACTER_GAME_FORCENEGATIVE:

                AnimationController.animator.SetTrigger(ModelEventHandler.CharacterGameParams.TRG_CharacterGameNegative);
                lastReactionTime = Time.time;
            
                break; 

			case Character.AnimEvent.CHARACTER_GAME_POSITIVE:
			
				if (Time.time > lastReactionTime + minTimeBetweenReactions) 
				{
					
					AnimationController.animator.SetTrigger( ModelEventHandler.CharacterGameParams.TRG_CharacterGamePositive );
					lastReactionTime = Time.time;
				}

				break;

			case Character.AnimEvent.CHARACTER_GAME_FORCEPOSITIVE:

				AnimationController.animator.SetTrigger( ModelEventHandler.CharacterGameParams.TRG_CharacterGamePositive );
				lastReactionTime = Time.time;
			
				break;


		// CONGRATULATE only logs; any event not listed does nothing.
		case Character.AnimEvent.CONGRATULATE:
			
			Debug.Log ("No anim to call yet");
			
			break;
			
		}

	}

    public override void GreetPlayer()
    {
		// Integer Random.Range excludes its upper bound, so GreetingType is 0 to 6.
		AnimationController.animator.SetInteger("GreetingType", Random.Range(0, 7));
		AnimationController.animator.SetTrigger("GreetPlayer");
	}

	public void ShrekTaped()
	{
		CancelScenarioAction();
	}

    public void GaugesInteracted()
    {
        CancelScenarioAction();
    }

	public void CancelScenarioAction()
	{
		// Clearing this flag lets ScenarioActionState.reason leave for sleeping, tired, hungry or
		// idle.
		IsPlayingScenarioAction = false;
	}

    public void FinishedPokeWarning()
    {
        AnimationController.ProcessWarnXP();
    }


    public void HandleAteItem(Message msg)
    {
		
		GameItemDatabase db = GameModule.Instance.GameItemDatabase;
		BaseItem item = db.items.Find( x => x.id16 == msg.intMessageValue );


		if (!item.IsFood)
			return;

    }

}
