/*
 * Runs a scripted tutorial as an ordered list of steps taken from config, using the shared index
 * currentTutorialStep. StartTutorial resets the player and runs step 0. Instant steps increment
 * the index and call ExecuteNextTutorialStep again straight away. Timed steps reschedule it with
 * Invoke. Waiting steps register currentStepListener, and OnPlayerCompletedAction or
 * VerifyPlayerAction advance the index when the message arrives. Running past the last step, or
 * stopping, ends in ExitTutorial, which cancels pending work and broadcasts OnTutorialFinished.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialManager : Singleton< TutorialManager >
{	
	public TutorialConfig config;
	public AudioClip TutorialMusic;
	/// <summary>
	/// Set only by PlayMusic steps; other code can read it but not change it.
	/// </summary>
	private bool playTutorialMusic;
	
	public static TutorialManager Instance
	{
		get
		{
			return (TutorialManager)mInstance;
		}
		set
		{
			mInstance = value;
		}
	}
	
	public bool PlayTutorialMusic
	{
		get
		{
			return this.playTutorialMusic;
		}
	}
    
    TutorialConfigData CurrentStepData;
    Listener currentStepListener;
	int currentTutorialStep;
	bool isPlayingTutorial;
	/// <summary>
	/// ExitTutorial sets this to true.
	/// </summary>
	bool blockDailyChallenge;
	public bool IsDailyChallengeBlocked
	{
		get
		{
			return blockDailyChallenge;
		}
		set
		{
			blockDailyChallenge = false;
		}
	}
    
	public bool IsPlayingTutorial
	{
	    get
	    {
	        return this.isPlayingTutorial;
	    }
	}
	
	
	TutorialOverlayType lastOverlay;
	
	public TutorialOverlayType LastTutorialOverlay
	{
		get
		{
			return lastOverlay;
		}
	}

	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
		
	}
	
	public void StartTutorial()
	{
		// Resets the player and marks Peter's tutorial as not completed before step 0 runs. The
		// energy is added after any instant steps have already run in the same call.
		MetricsManager.Instance.TrackEvent( MetricsManager.TrackingEvent.TutorialStarted, string.Empty );
		
		//start by re-init the current player so the level and score are reset
		Player.Instance.InitDefault();
		CharacterDataManager.Instance.GetCharacterData( CharacterType.Peter ).TutorialCompleted = false;
		currentTutorialStep = 0;
		isPlayingTutorial = true;
		ExecuteNextTutorialStep();
		
		// make sure we always start with energy of 100
		GameModule.CurrentCharacter.AddEnergy( 100 );
	}
	
	void ExecuteNextTutorialStep()
	{
		// Running past the end of the list, or being stopped, ends the tutorial instead of
		// indexing beyond the config list.
		if ( currentTutorialStep >= config.tutorialConfigList.Count || isPlayingTutorial == false )
		{
			ExitTutorial();
			return;
		}

		CurrentStepData = config.tutorialConfigList [currentTutorialStep];
		
		// Track Event
		Dictionary<string, string> extraTrackingInfo = new Dictionary<string, string>();
		extraTrackingInfo.Add("Step", currentTutorialStep.ToString());
        extraTrackingInfo.Add("TutorialStepType", CurrentStepData.tutorialStepType.ToString());
        MetricsManager.Instance.TrackEvent(MetricsManager.TrackingEvent.TutorialExecuteStep, extraTrackingInfo, true);
        
        UIWidget.Pivot messagePosition = UIWidget.Pivot.Center;
        
        Debug.Log ( "Current tutorial step: " + CurrentStepData.tutorialStepType );
        
		switch( CurrentStepData.tutorialStepType )
		{
		case TutorialStepType.WaitForTime:
			currentTutorialStep++;
			// The index is incremented before scheduling, so the delayed call runs the following
			// step; for example, IntData 2 waits two seconds.
			this.Invoke( "ExecuteNextTutorialStep", CurrentStepData.IntData );
			break;
		case TutorialStepType.ChangeScreen:
			// Enum.Parse ignores case but throws if StringData does not name a ScreenType member.
			ScreenType screenType = (ScreenType)System.Enum.Parse( typeof(ScreenType), CurrentStepData.StringData, true );
			// If the screen is already active, no change message would arrive, so the step is
			// skipped. Otherwise any OnScreenChanged message completes the step.
			if (screenType != ScreenManager.Instance.ActiveScreen._ScreenType)
			{
				currentStepListener = new Listener(MessageID.OnScreenChanged,  this.gameObject, "OnPlayerCompletedAction" );
				MessageManager.RegisterListener( currentStepListener );
				ScreenManager.Instance.SetScreen( screenType, 0, false );
			}
			else
			{
			    currentTutorialStep++;
				ExecuteNextTutorialStep();
			}
			break;
		case TutorialStepType.HideText:
			ScreenManager.Instance.HideTutorialInfoOverlay( false );
			currentTutorialStep++;
			ExecuteNextTutorialStep();
			break;
		// The index is not incremented here; OnPlayerCompletedAction advances it when the overlay
		// is closed.
		case TutorialStepType.DisplayTextTick:
			messagePosition = ParseIntAsPlacement(CurrentStepData.IntData);
			ScreenManager.Instance.ShowInfoOverlay( CurrentStepData.StringData, true, messagePosition );
			currentStepListener = new Listener(MessageID.TutorialInfoOverlayClosed, this.gameObject, "OnPlayerCompletedAction" );
			MessageManager.RegisterListener( currentStepListener );
			break;
		case TutorialStepType.DisplayText:
			messagePosition = ParseIntAsPlacement(CurrentStepData.IntData);
			ScreenManager.Instance.ShowInfoOverlay( CurrentStepData.StringData, false, messagePosition );
			currentTutorialStep++;
			ExecuteNextTutorialStep();
			break;
		case TutorialStepType.DisplayGuideOverlay:
			lastOverlay = (TutorialOverlayType)System.Enum.Parse( typeof(TutorialOverlayType), CurrentStepData.StringData, true );		
			Debug.Log ( "Display guide " + lastOverlay );
			ScreenManager.Instance.ActiveScreen.ShowTutorialGuideOverlay( lastOverlay, CurrentStepData.IntData );
			currentTutorialStep++;
			ExecuteNextTutorialStep();
			break;
		// StringData names the message to wait for, and VerifyPlayerAction decides whether its int
		// value completes the step.
		case TutorialStepType.WaitForPlayerToCompleteAction:
			MessageID messageID = (MessageID)System.Enum.Parse( typeof(MessageID), CurrentStepData.StringData, true );
			Debug.Log ( "waiting for " + messageID );
			currentStepListener = new Listener( messageID, this.gameObject, "VerifyPlayerAction" );
			MessageManager.RegisterListener( currentStepListener );
			break;
		case TutorialStepType.SetCharacterState:
			TutorialCharacterState state = (TutorialCharacterState)System.Enum.Parse( typeof(TutorialCharacterState), CurrentStepData.StringData, true);
			// IntData 0 passes true; any other value passes false.
			GameModule.CurrentCharacter.TutorialSetState( state, CurrentStepData.IntData == 0 );						
			currentTutorialStep++;
			ExecuteNextTutorialStep();
			break;
		case TutorialStepType.DisplayUI:
			TutorialDisplayUI displayUI = (TutorialDisplayUI)System.Enum.Parse( typeof(TutorialDisplayUI), CurrentStepData.StringData, true);
			ScreenManager.Instance.TutorialDisplayUI( displayUI );
			currentTutorialStep++;
			ExecuteNextTutorialStep();	
			break;
		case TutorialStepType.AddItem:
			Player.Instance.AddItem( CurrentStepData.IntData );
			currentTutorialStep++;
			ExecuteNextTutorialStep();	
			break;
		case TutorialStepType.LevelUp:
			Player.Instance.SetTutorialLevel( CurrentStepData.IntData );				
			ScreenManager.Instance.SetScreen( ScreenType.LevelMapScreen, 1, true );	// show the current level (eg. banana)
			currentTutorialStep++;
			ExecuteNextTutorialStep();		
			break;
		case TutorialStepType.PlayMusic:
			// IntData 0 turns tutorial music on; any other value turns it off.
			playTutorialMusic = CurrentStepData.IntData == 0;
			currentTutorialStep++;
			ExecuteNextTutorialStep();	
			break;
		case TutorialStepType.ForceAddItem:
			//clear inventory and add one item - used to add item BUT remove any preexisting items in inventory
			Player.Instance.gameItems.Clear();
			Player.Instance.AddItem( CurrentStepData.IntData );
			currentTutorialStep++;
			ExecuteNextTutorialStep();	
			break;
		}
	}
	
	
	/// <summary>
	/// 1 maps to Top and 2 to Bottom; every other value stays Center.
	/// </summary>
	UIWidget.Pivot ParseIntAsPlacement(int intToParse)
	{
	    UIWidget.Pivot messagePosition = UIWidget.Pivot.Center;	        
        switch( intToParse )
        {
        case 1:
            messagePosition = UIWidget.Pivot.Top;
            break;
        case 2:
            messagePosition = UIWidget.Pivot.Bottom;
            break;
		}
		
		return messagePosition;
	}
	
	
		
	/// <summary>
	/// Cancelling the pending Invoke and unregistering the listener stops a waiting or timed step
	/// from advancing after exit. Music is replayed only when both managers exist.
	/// </summary>
	public void ExitTutorial()
	{
		Debug.Log ( "Tutorial Completed");

		// Track Event
		MetricsManager.Instance.TrackEvent( MetricsManager.TrackingEvent.FinishedTutorial, string.Empty );
		isPlayingTutorial = false;
		blockDailyChallenge = true;
		this.CancelInvoke( "ExecuteNextTutorialStep" );
		if ( currentStepListener != null )
		{
			MessageManager.UnregisterListener( currentStepListener );
			currentStepListener = null;
		}
		
		// make sure we start the next game wiht full energy.
		GameModule.CurrentCharacter.AddEnergy( 100 );
		if ( SoundManager.Instance != null && ScreenManager.Instance != null)
		{
			SoundManager.Instance.PlayMusic( ScreenManager.Instance.ActiveScreen.BackgroundMusic, true );
		}
		
		// notify listeners about tutorial completed
		Message msgTutorialComplete = new Message( this.gameObject, MessageID.OnTutorialFinished);
		MessageManager.SendToListeners(msgTutorialComplete);
	}
		
	/// <summary>
	/// A tickle completes the step once its count reaches IntData; for example, IntData 5 accepts 5
	/// or 6. Every other message needs an exact match with IntData.
	/// </summary>
	void VerifyPlayerAction ( Message message )
	{
		Debug.Log ( "VerifyPlayerAction " + message.ID  + " current step int data " + CurrentStepData.IntData + " msg data " + message.intMessageValue);
		
		// The player dragged the wrong item to the mouth on the feeding screen. The tutorial rewinds
		// to the last DragItemIntoMouth guide overlay so it is shown again.
		if (message.ID == MessageID.OnItemDraggedToMouth
		    && ScreenManager.Instance.ActiveScreen._ScreenType == ScreenType.FeedingScreen
		    && CurrentStepData.IntData != message.intMessageValue)
		{
			MessageManager.UnregisterListener( currentStepListener );
			// Rewinds to the most recent DragItemIntoMouth guide overlay and runs it again.
			currentTutorialStep = FindLastTutorialStep( TutorialStepType.DisplayGuideOverlay, "DragItemIntoMouth" );
			ExecuteNextTutorialStep();
		}
		
		if (message.ID == MessageID.OnCharacterTickle
		    && message.intMessageValue >= CurrentStepData.IntData )
		{
			GameModule.CurrentCharacter.TutorialSetState( TutorialCharacterState.StopTickling, true );		
			OnPlayerCompletedAction();
		}
		else if ( CurrentStepData.IntData == message.intMessageValue )
		{		    
			OnPlayerCompletedAction();
		}
	}
	
	/// <summary>
	/// Searches backward from the current step down to index 1 and returns the first match. If
	/// nothing matches, it returns 0, which restarts from the first step.
	/// </summary>
	int FindLastTutorialStep(TutorialStepType step, string stringData)
	{
		for ( int i=currentTutorialStep; i>0; i-- )
		{
			if ( config.tutorialConfigList[i].tutorialStepType == step
			    && config.tutorialConfigList[i].StringData == stringData)
			{
				return i;
			}	
		}
		
		return 0; // nothing found, revert to beginning
	}
	
	/// <summary>
	/// The listener is unregistered before advancing so the next step can register its own. Several
	/// step types share this path.
	/// </summary>
	void OnPlayerCompletedAction()
	{
		MessageManager.UnregisterListener( currentStepListener );
		currentTutorialStep++;
		ExecuteNextTutorialStep();
	}
}
