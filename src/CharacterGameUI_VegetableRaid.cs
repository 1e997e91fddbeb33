using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Vegetable Raid: vegetables pop up from their hiding places one every timeBetweenReveals seconds
/// and stay up for showTime seconds. Tapping a right vegetable gives food, a gold one twice as
/// much, a clock gives time back and a wrong one takes food away. The game ends when time is up.
/// </summary>
public class CharacterGameUI_VegetableRaid : BaseCharacterGameUI
{
	[Header("Counter")]
	public GameObject counter;

	[Header("Buttons")]
	public List<VegetableRaidButton> buttons = new List<VegetableRaidButton>();
	/// <summary>
	/// Used for a button whose hidden position is not set: its hiding place is this offset from
	/// where the layout puts it, in its own local units.
	/// </summary>
	public Vector3 hideOffset = new Vector3(0f, -400f, 0f);

	[Header("Control")]
	public float timeBetweenReveals = 0.8f;
	public float showTime = 1.5f;
	public int maxRevealed = 3;

	[Header("Spawn Chance")]
	public int rightChance = 60;
	public int wrongChance = 25;
	public int goldChance = 5;
	public int timeChance = 10;

	public Collider exitCollider;

	CharacterGame_VegetableRaid game;

	TweenAlpha tweenAlpha;
	AnimateUI_InOut uiAnim;

	List<VegetableRaidButton> revealedButtons = new List<VegetableRaidButton>();
	Dictionary<VegetableRaidButton, Vector3> buttonScales = new Dictionary<VegetableRaidButton, Vector3>();

	IEnumerator Start()
	{
		exitCollider.enabled = true;
		uiAnim = GetComponent<AnimateUI_InOut>();
		tweenAlpha = GetComponent<TweenAlpha>();
		uiAnim.DisableAll();

		if (buttons.Count == 0)
			buttons.AddRange(GetComponentsInChildren<VegetableRaidButton>(true));

		foreach (VegetableRaidButton button in buttons)
		{
			button.fitUI = this;
			button.DisableButton();
		}

		// The base start waits for the character, by which time the anchors have been laid out.
		yield return StartCoroutine(base.Start());

		game = gameController as CharacterGame_VegetableRaid;
		game.UI = gameObject;

		SetupButtons();

		yield return StartCoroutine(ShowTutorial());
		yield return StartCoroutine(HandleCountdown(counter));
		InstantiateCounters();

		uiAnim.SaveData();
		uiAnim.EnableAll();
		uiAnim.InAll();

		game.IsRunning = true;

		ShowScore();

		InvokeRepeating("RevealButton", timeBetweenReveals, timeBetweenReveals);
	}

	/// <summary>
	/// A button laid out where it shows takes that place as its revealed position; every button
	/// then starts hidden.
	/// </summary>
	void SetupButtons()
	{
		foreach (VegetableRaidButton button in buttons)
		{
			if (button.revealedPosition == Vector3.zero)
				button.revealedPosition = button.transform.position;

			if (button.hiddenPosition == Vector3.zero)
				button.hiddenPosition = button.transform.TransformPoint(hideOffset);

			buttonScales[button] = button.transform.localScale;
			button.transform.position = button.hiddenPosition;
		}
	}

	/// <summary>
	/// Picks a hidden button, weighted by the chance of its type, and pops it up.
	/// </summary>
	void RevealButton()
	{
		if (!game.IsRunning || revealedButtons.Count >= maxRevealed)
			return;

		List<VegetableRaidButton> hidden = new List<VegetableRaidButton>();
		int total = 0;
		foreach (VegetableRaidButton button in buttons)
		{
			if (!revealedButtons.Contains(button) && GetChance(button.type) > 0)
			{
				hidden.Add(button);
				total += GetChance(button.type);
			}
		}

		if (total <= 0)
			return;

		int rand = Random.Range(0, total);
		foreach (VegetableRaidButton button in hidden)
		{
			if (rand < GetChance(button.type))
			{
				StartCoroutine(RevealRoutine(button));
				return;
			}
			rand -= GetChance(button.type);
		}
	}

	int GetChance(VegetableRaidButton.buttonType type)
	{
		switch (type)
		{
			case VegetableRaidButton.buttonType.RIGHT:
				return rightChance;
			case VegetableRaidButton.buttonType.WRONG:
				return wrongChance;
			case VegetableRaidButton.buttonType.GOLD:
				return goldChance;
			case VegetableRaidButton.buttonType.TIME:
				return timeChance;
		}
		return 0;
	}

	/// <summary>
	/// The button stays up for showTime seconds unless it is hit or the game ends; it counts as
	/// revealed until it has slid back out.
	/// </summary>
	IEnumerator RevealRoutine(VegetableRaidButton button)
	{
		revealedButtons.Add(button);

		button.transform.localScale = buttonScales[button];
		button.transform.position = button.hiddenPosition;
		button.Reveal();
		button.EnableButton();
		SoundShot.PlaySoundShot(GameUISounds.SoundFXs.TapTheBoardsNewPanel);

		float shown = 0f;
		while (shown < showTime && button.isEnabled && game.IsRunning)
		{
			shown += Time.deltaTime;
			yield return null;
		}

		// Still enabled means it was not hit.
		if (button.isEnabled)
			button.Hide();

		yield return new WaitForSeconds(button.time + 0.2f);

		revealedButtons.Remove(button);
	}

	public void HitButton(VegetableRaidButton button)
	{
		if (!game.IsRunning)
			return;

		button.HideHit();

		if (button.type == VegetableRaidButton.buttonType.WRONG)
		{
			miniGameCounter.foodCounter.NegativeScore();
			game.AddFood(-game.foodMistake);
			game.LoseScoreMultiplier(game.foodMistake);

			SoundShot.PlaySoundShot(GameUISounds.SoundFXs.TapTheBoardsNegative);

			Message m = new Message(this.gameObject, MessageID.AnimEvent, Character.AnimEvent.CHARACTER_GAME_NEGATIVE.ToString());
			MessageManager.SendToListeners(m);
			return;
		}

		if (button.type == VegetableRaidButton.buttonType.RIGHT)
		{
			miniGameCounter.foodCounter.PositiveScore();
			game.AddFood(0);
			game.AddScoreXPMultiplier(game.foodSuccess);
		}
		else if (button.type == VegetableRaidButton.buttonType.GOLD)
		{
			// Gold is worth twice foodSuccess, as in the other games.
			miniGameCounter.foodCounter.PositiveScore();
			game.AddFood(game.foodSuccess * 2);
			game.AddScoreGoldMultiplier(game.foodSuccess * 2);
		}
		else if (button.type == VegetableRaidButton.buttonType.TIME)
		{
			game.AddTime();
		}

		SoundShot.PlaySoundShot(GameUISounds.SoundFXs.TapTheBoardsPositive);

		Message msg = new Message(this.gameObject, MessageID.AnimEvent, Character.AnimEvent.CHARACTER_GAME_POSITIVE.ToString());
		MessageManager.SendToListeners(msg);
	}

	public void CancelPlaying()
	{
		exitCollider.enabled = false;
		CancelInvoke("RevealButton");
		tweenAlpha.PlayForward();

		if (miniGameCounter != null && miniGameCounter.TimeCounter != null)
		{
			StartCoroutine(CancelTimer());
		}

		game.Finishgame();
	}

	public void FinishPlaying()
	{
		exitCollider.enabled = false;
		CancelInvoke("RevealButton");

		foreach (VegetableRaidButton button in buttons)
		{
			if (button.isEnabled)
				button.Hide();
		}

		HideCounter();
		uiAnim.OutAll();
		HideScore();
		game.MiniGameEndAudio();
	}
}
