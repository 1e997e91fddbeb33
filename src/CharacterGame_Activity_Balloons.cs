using UnityEngine;
using WelteTix;

/// <summary>
/// Balloon activity: the balloons float in front of the character until each is popped or lost.
/// Balloon and DestroyBalloon count them down; when none are left the activity ends. Food is given
/// by the UI for its three goals.
/// </summary>
public class CharacterGame_Activity_Balloons : BaseCharacterGame
{
	private CharacterGameUI_Activity_Balloons UIControl;

	[HideInInspector]
	public int numberOfBalloonsRemaining;

	//Balloons spawned with the game, as children of it
	[Space(10)]
	public GameObject balloonPrefab;
	public Vector3[] balloonPositions;

	private bool hasFinished;

	/// <summary>
	/// The balloons exist from the moment the game is made, because the UI ends the activity as
	/// soon as it finds no object tagged Balloon. Balloons already in the prefab count too.
	/// </summary>
	void Awake()
	{
		if (balloonPrefab != null && balloonPositions != null)
		{
			for (int i = 0; i < balloonPositions.Length; i++)
			{
				Instantiate(balloonPrefab, balloonPositions[i], balloonPrefab.transform.rotation, transform);
			}
		}

		numberOfBalloonsRemaining = GetComponentsInChildren<Balloon>(true).Length;
	}

	void Start()
	{
		isActivity = true;

		//Call base
		base.Start();

		//Send ready message to character
		Message returnMessage = new Message(this.gameObject, MessageID.AnimEvent, Character.AnimEvent.CHARACTER_GAME_READY.ToString());
		MessageManager.SendToListeners(returnMessage);

		//Get the activity UI type
		UIControl = UIScript as CharacterGameUI_Activity_Balloons;

		DebugLog.Info("Balloons: " + numberOfBalloonsRemaining, DebugType.Game);
	}

	/// <summary>
	/// The last balloon gone ends the activity; the UI also ends it when it sees no balloon, so
	/// Finishgame runs only once.
	/// </summary>
	void Update()
	{
		if (isRunning && !hasFinished && numberOfBalloonsRemaining <= 0)
		{
			Finishgame();
		}
	}

	public override void Finishgame()
	{
		if (hasFinished)
			return;
		hasFinished = true;
		IsRunning = false;

		UIControl.FinishPlaying();

		//Send message to End GAME
		Message returnMessage = new Message(this.gameObject, MessageID.AnimEvent, Character.AnimEvent.CHARACTER_GAME_END.ToString());
		MessageManager.SendToListeners(returnMessage);

		SetResults();

		//Delete game, and the balloons with it
		Destroy(this.gameObject, 3.5f);
	}
}
