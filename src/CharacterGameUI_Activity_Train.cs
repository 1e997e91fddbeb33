/*
 * Runs the UI of the train activity: after the base start-up it links itself to the activity
 * controller, animates its panels in and has the controller set up the play area. Each frame it
 * turns three public progress flags into one food reward apiece, and it can keep the character
 * facing the train.
 */
using UnityEngine;
using System.Collections;

public class CharacterGameUI_Activity_Train : BaseCharacterGameUI {
	
	CharacterGame_Activity_Train game;
	TweenAlpha tweenAlpha; 
	AnimateUI_InOut uiAnim;
	Character character;
	Train train;
	
	/// <summary>
	/// Only read in this class; each public flag pairs with a private awarded flag, so Update adds
	/// its food once even though the flag stays true.
	/// </summary>
	public bool hasTouchedController = false;
	bool hasAwardedFoodForController = false;
	
	public bool hasTouchedTrain = false;
	bool hasAwardedFoodForTouch = false;
	
	public bool hasStoppedAtStation = false;
	bool hasAwardedFoodForStation = false;
	
	bool isLookingAtTrain = false;

    public Collider exitCollider;
	
	
	IEnumerator Start(){
		exitCollider.enabled = true;
		character = GameObject.FindObjectOfType<Character>();
		
		uiAnim = GetComponent<AnimateUI_InOut>();
		tweenAlpha = GetComponent<TweenAlpha>();
		uiAnim = GetComponent<AnimateUI_InOut>();
		uiAnim.DisableAll();
		
		yield return StartCoroutine(base.Start());
		// gameController is read only after base Start has completed; the as cast yields null if
		// the controller is of another type.
		game = gameController as CharacterGame_Activity_Train;
		
		game.UI = this.gameObject;
		game.IsRunning = true;
		
		uiAnim.SaveData();
		uiAnim.EnableAll();
		uiAnim.InAll();
		InstantiateCounters();
		
		train = GameObject.FindObjectOfType<Train>();
		
		Message msg = new Message(this.gameObject, MessageID.AnimEvent, Character.AnimEvent.CHARACTER_GAME_START.ToString());
		MessageManager.SendToListeners(msg);
		
		// Runs on this component, so StopAllCoroutines in StopCoroutine also ends it if it is
		// still running.
		StartCoroutine(game.SetPlayArea(true));
    }

	void Update(){
		if (isLookingAtTrain && train != null){
			character.LookAt(train.lookAtTarget.position);
		}
		
		if (hasTouchedController && !hasAwardedFoodForController) {
			hasAwardedFoodForController = true;
			
			game.AddFood(1);
            Message msg = new Message(this.gameObject, MessageID.AnimEvent, Character.AnimEvent.CHARACTER_GAME_POSITIVE.ToString());
            MessageManager.SendToListeners(msg);
		}
		
		if (hasTouchedTrain && !hasAwardedFoodForTouch) {
			hasAwardedFoodForTouch = true;
			
			game.AddFood(1);
            Message msg = new Message(this.gameObject, MessageID.AnimEvent, Character.AnimEvent.CHARACTER_GAME_POSITIVE.ToString());
            MessageManager.SendToListeners(msg);
		}
		
		// Unlike the two rewards above, this one sends no positive animation event.
		if (hasStoppedAtStation && !hasAwardedFoodForStation) {
			hasAwardedFoodForStation = true;
			
			game.AddFood(1);
		}
	}
	
	public void CancelPlaying() {
		exitCollider.enabled = false;
		tweenAlpha.PlayForward();
		game.Finishgame();
	}

    public void FinishPlaying() {
		exitCollider.enabled = false;
	    HideCounter();
		
		uiAnim.OutAll();
		game.MiniGameEndAudio();
    }
	
	public void StartCoroutine(){
		StartCoroutine(LookAtTrainDelay());
	}
	
	/// <summary>
	/// Cancels every coroutine here, including a pending LookAtTrainDelay, so the character keeps
	/// facing the train until StartCoroutine runs and its 3 s delay expires.
	/// </summary>
	public void StopCoroutine(){
		isLookingAtTrain = true;
		StopAllCoroutines();
	}
	
	public IEnumerator LookAtTrainDelay(){
		yield return new WaitForSeconds(3f);
		isLookingAtTrain = false;
	}
}
