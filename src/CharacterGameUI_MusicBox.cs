/*
 * Runs the UI for the music box mini game. After base start-up and the tutorial it brings the
 * gramophone in, counts down, shows the UI, moves the game prefab to the notes spawn point and
 * starts the game. FinishUI and CancellPlaying both animate the UI and the gramophone out; only
 * cancelling also fades, stops the timer and tells the game to cancel.
 */
using UnityEngine;
using System.Collections;

public class CharacterGameUI_MusicBox : BaseCharacterGameUI {
	
	public CharacterGame_Musicbox game;
	public Vector3 prefabOffset;
	
	TweenAlpha tweenAlpha;
	AnimateUI_InOut animUI;
	
	public GameObject counter;
	
	LerpObject moveGramophone;
	
	public Transform notesSpawnPos;
	
	public Collider exitCollider;
	
	IEnumerator Start()
	{
		exitCollider.enabled = true;
		tweenAlpha = GetComponent<TweenAlpha>();
		animUI = GetComponent<AnimateUI_InOut>();
		animUI.DisableAll();
		
		// The first LerpObject found in the scene, used to move the gramophone in and out.
		moveGramophone = FindObjectOfType<LerpObject>();
		
		yield return StartCoroutine(base.Start());

		game = gameController as CharacterGame_Musicbox;
		game.UI = gameObject;
		game.UIControl = this;
		
		yield return StartCoroutine(ShowTutorial());

		moveGramophone.StartMovingIn();
		
		yield return StartCoroutine(HandleCountdown(counter));
		ShowScore();
		InstantiateCounters();
		
		animUI.SaveData();
		animUI.EnableAll();
		animUI.InAll();
		
		// A short pause after the UI animates in, before the prefab is placed and the game starts.
		yield return new WaitForSeconds(0.3f);
		
		gamePrefab.transform.position = notesSpawnPos.position;
		
		game.StartGame();
		game.IsRunning = true;
	}
	
	public void FinishUI() 
	{
		animUI.OutAll();
		HideCounter();
		moveGramophone.StartMovingOut();
		game.MiniGameEndAudio();
	}
	
	public void CancellPlaying()
	{
		exitCollider.enabled = false;
		tweenAlpha.PlayForward();
		
		if(miniGameCounter.TimeCounter!=null)
		{
			StartCoroutine(CancelTimer());
		}
		
		HideCounter();
		
		animUI.OutAll();
		game.CancellPlaying();
		moveGramophone.StartMovingOut();
		game.MiniGameEndAudio();
	}
}
