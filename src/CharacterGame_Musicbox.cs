using System.Collections.Generic;
using UnityEngine;
using WelteTix;

/// <summary>
/// Music box game: once started, notes fly out of the gramophone from pools, one every
/// timeBetweenSpawns seconds. A tapped note is scored by its type; an untapped note dies after its
/// own life time. The base class runs the clock and ends the game when time is up.
/// </summary>
public class CharacterGame_Musicbox : BaseCharacterGame
{
	public enum NoteType
	{
		AddTime,
		AddXP,
		GoldNote,
		LoseTime,
		LoseXP
	}

	[HideInInspector]
	public CharacterGameUI_MusicBox UIControl;

	[Header("Note Pools")]
	public SimplePool addXPPool;
	public SimplePool goldPool;
	public SimplePool addTimePool;
	public SimplePool loseXPPool;
	public SimplePool loseTimePool;

	[Header("Spawn Chance")]
	public int addXPChance = 60;
	public int goldChance = 5;
	public int addTimeChance = 10;
	public int loseXPChance = 15;
	public int loseTimeChance = 10;

	[Header("Control")]
	public float timeBetweenSpawns = 0.8f;
	public int maxNotes = 8;
	public float minSpeed = 0.5f;
	public float maxSpeed = 1.0f;
	[Range(0, 90)]
	public float spreadAngle = 60f;

	private List<NoteBehaviour> activeNotes = new List<NoteBehaviour>();
	private bool hasFinished;

	void Start()
	{
		base.Start();

		//Send ready message to character
		Message returnMessage = new Message(this.gameObject, MessageID.AnimEvent, Character.AnimEvent.CHARACTER_GAME_READY.ToString());
		MessageManager.SendToListeners(returnMessage);

		if (UIControl == null)
			UIControl = UIScript as CharacterGameUI_MusicBox;
	}

	/// <summary>
	/// Called by the UI once the countdown is over; the first note comes one interval later.
	/// </summary>
	public void StartGame()
	{
		hasFinished = false;
		InvokeRepeating("SpawnNote", timeBetweenSpawns, timeBetweenSpawns);
	}

	void SpawnNote()
	{
		if (!IsRunning || activeNotes.Count >= maxNotes)
			return;

		SimplePool pool = ChoosePool();
		if (pool == null)
			return;

		GameObject g = pool.CreateObject(transform.position, Quaternion.identity, false);
		NoteBehaviour note = g.GetComponent<NoteBehaviour>();
		note.game = this;

		// A pooled lose note may still fall under gravity from its last use.
		Rigidbody rb = g.GetComponent<Rigidbody>();
		rb.useGravity = false;
		Vector3 direction = Quaternion.Euler(0f, 0f, Random.Range(-spreadAngle, spreadAngle)) * Vector3.up;
		rb.velocity = direction * Random.Range(minSpeed, maxSpeed);

		note.Spawn();
		activeNotes.Add(note);
	}

	/// <summary>
	/// Rolls 0..total-1 against the cumulative chances; a type without a pool is never chosen.
	/// </summary>
	SimplePool ChoosePool()
	{
		SimplePool[] pools = { addXPPool, goldPool, addTimePool, loseXPPool, loseTimePool };
		int[] chances = { addXPChance, goldChance, addTimeChance, loseXPChance, loseTimeChance };

		int total = 0;
		for (int i = 0; i < pools.Length; i++)
		{
			if (pools[i] != null)
				total += chances[i];
		}

		if (total <= 0)
			return null;

		int rand = Random.Range(0, total);
		for (int i = 0; i < pools.Length; i++)
		{
			if (pools[i] == null)
				continue;

			if (rand < chances[i])
				return pools[i];

			rand -= chances[i];
		}
		return null;
	}

	/// <summary>
	/// A tapped note: good notes give food (gold twice as much) or time, bad notes take food or time.
	/// </summary>
	public void ProcessNote(NoteBehaviour note)
	{
		if (!IsRunning)
			return;

		switch (note.type)
		{
			case NoteType.AddXP:
				AddFood(0);
				AddScoreXPMultiplier(foodSuccess);
				SoundShot.PlaySoundShot(GameUISounds.SoundFXs.MusicBoxPositive);
				SendAnimEvent(Character.AnimEvent.CHARACTER_GAME_POSITIVE);
				break;
			case NoteType.GoldNote:
				AddFood(foodSuccess * 2);
				AddScoreGoldMultiplier(foodSuccess * 2);
				SoundShot.PlaySoundShot(GameUISounds.SoundFXs.MusicBoxGold);
				SendAnimEvent(Character.AnimEvent.CHARACTER_GAME_POSITIVE);
				break;
			case NoteType.AddTime:
				AddTime();
				SoundShot.PlaySoundShot(GameUISounds.SoundFXs.MusicBoxPositive);
				SendAnimEvent(Character.AnimEvent.CHARACTER_GAME_POSITIVE);
				break;
			case NoteType.LoseXP:
				AddFood(-foodMistake);
				LoseScoreMultiplier(foodMistake);
				SoundShot.PlaySoundShot(GameUISounds.SoundFXs.MusicBoxNegative);
				SendAnimEvent(Character.AnimEvent.CHARACTER_GAME_NEGATIVE);
				break;
			case NoteType.LoseTime:
				LoseTime();
				SoundShot.PlaySoundShot(GameUISounds.SoundFXs.MusicBoxNegative);
				SendAnimEvent(Character.AnimEvent.CHARACTER_GAME_NEGATIVE);
				break;
		}

		DebugLog.Info("Music box note hit: " + note.type, DebugType.Game);
	}

	/// <summary>
	/// Every note ends here when it goes back to its pool, tapped or not; it no longer counts
	/// towards maxNotes.
	/// </summary>
	public void NoteDied(NoteBehaviour note)
	{
		activeNotes.Remove(note);
	}

	void SendAnimEvent(Character.AnimEvent animEvent)
	{
		Message m = new Message(this.gameObject, MessageID.AnimEvent, animEvent.ToString());
		MessageManager.SendToListeners(m);
	}

	/// <summary>
	/// The exit: the UI has already hidden itself, so only the game ends here.
	/// </summary>
	public override void CancellPlaying()
	{
		base.CancellPlaying();
		EndGame();
	}

	/// <summary>
	/// Time is up: the UI goes out, then the game ends.
	/// </summary>
	public override void Finishgame()
	{
		if (hasFinished)
			return;

		UIControl.FinishUI();
		EndGame();
	}

	void EndGame()
	{
		if (hasFinished)
			return;
		hasFinished = true;
		IsRunning = false;

		CancelInvoke("SpawnNote");

		// Notes still out go back to their pools; their pending removal is cancelled so none is
		// pooled twice.
		List<NoteBehaviour> notes = new List<NoteBehaviour>(activeNotes);
		foreach (NoteBehaviour note in notes)
		{
			note.CancelInvoke("InternalDie");
			note.InternalDie();
		}

		//Send message to End GAME
		Message returnMessage = new Message(this.gameObject, MessageID.AnimEvent, Character.AnimEvent.CHARACTER_GAME_END.ToString());
		MessageManager.SendToListeners(returnMessage);

		SetResults();

		Destroy(this.gameObject, 3.5f);
	}
}
