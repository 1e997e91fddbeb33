/*
 * Tappable scenery on the character screen. Update watches the touch count: a rise is a press that
 * hits this collider and a fall is a release. A release plays a tween, turns the character to look
 * at the object for a while and may roll a reward. Rewards are limited per location by the time
 * stored in Player, and the collider is disabled on other screens.
 */
using UnityEngine;
using System.Collections;

public class InteractiveLocationItem : MonoBehaviour 
{
	public int locationID;
	public Transform spawnReward;
	public ETweenType tweenType;
	[Header("Used With Rotation")]
	public float tweenRotationTimeBeforeReverse = 1.0f;
	[Header("Used With Scale")]
	public Vector3 punchScaleAmount = new Vector3(1.0f, 1.0f, 1.0f);
	public float punchScaleTime = 1.0f;
	[Header("Used With Shake")]
	public Vector3 punchRotationAmount = new Vector3(10.0f, 10.0f, 10.0f);
	public float punchRotationTime = 1.0f;
	/// <summary>
	/// Cleared only by the rotation tween and set again by Delay, so it stays true for scale and
	/// shake tweens.
	/// </summary>
	bool canClick = true;
	/// <summary>
	/// Seconds that must pass after this location's stored interaction time before another reward
	/// roll.
	/// </summary>
	float timeInSecondsUntilNewPress = 60;
	
	[Header("Food Reward Index")]
	public int[] foodIndex;
	
	[Space(10)]
	public PawPrintController pawPrintControllerScript;
	public PawPrintFade pawPrintFadeScript;
	
	[Space(10)]
	public bool isDebug;
	private AwardManager awardManager;
	private QuestManager questManager;
	private Character character;
	private TweenRotation tweenRotation;
	private Ray ray;
	private RaycastHit hit;
	private Collider coll;
	private InteractiveLocationItem[] items;
	private Vector3 originScale;
	private Quaternion originRotation;
	private IEnumerator routine;
	private bool toggle;
	private bool isLooking;
	private float timer;
	private int touchCount;
	private int previousTouchCount;

	void Start()
	{
		tweenRotation = GetComponent<TweenRotation>();
		coll = GetComponent<Collider>();
		// Gathered once, so a tap can reset the look state of every item in the scene.
		items = FindObjectsOfType<InteractiveLocationItem>();
		originScale = transform.localScale;
		originRotation = transform.rotation;
	}
	
	void OnEnable()
	{
		if(tweenType == ETweenType.Rotation)
		{
			if(tweenRotation == null)
			{
				tweenRotation = GetComponent<TweenRotation>();
			}
			
			// Reads the quaternion's y component, not an angle. When it is positive, the reverse
			// tween runs through Delay; otherwise the tween restarts from its beginning.
			if(transform.rotation.y > 0)
			{
				StartCoroutine (Delay());
			}
			else
			{
				tweenRotation.PlayForward();
				tweenRotation.ResetToBeginning();
			}
		}
	}
	
	void Update () 
	{
		if(ScreenManager.Instance.CurrentScreen == ScreenType.CharacterScreen && !UICamera.isOverUI)
		{
			if(!coll.enabled)
			{
				coll.enabled = true;
			}
			
			touchCount = UICamera.touchCount;
			
			if(GameModule.CurrentCharacter != null)
			{
				if(GameModule.CurrentCharacter.ModelEventHandler.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName ("IdleBreath") && !SoundManager.Instance.IsPlayingVO())
				{		
					if(isLooking)
					{
						// The look timer advances only while the character is idle and no
						// voice-over is playing, so the three seconds in LookAtEnvironment count
						// only that time.
						timer += Time.deltaTime;
						character.LookAt (transform.position);
					}
				}
				else
				{
					// Leaving idle or starting a voice-over cancels this item's look routine and
					// resets its timer.
					if(routine != null)
					{
						StopCoroutine(routine);
						timer = 0;
						isLooking = false;
					}
				}
			}
			
			//Don't let the player perform no other interactions when they have characters queued up.
			if(Player.Instance.DoesQueueHaveItems())
			{
				return;
			}
			
			// A rising count counts as a press and a falling count as a release;
			// previousTouchCount stores the last count, so each change is handled once.
			if(touchCount > previousTouchCount)
			{
				previousTouchCount = touchCount;
				ray = Camera.main.ScreenPointToRay((Vector3)UICamera.lastTouchPosition);
				
					if (Physics.Raycast (ray, out hit))
					{
						if(hit.transform == transform)
						{
							// The managers are looked up lazily, on a press that hits this object.
							if(awardManager == null || questManager == null)
							{
								awardManager = FindObjectOfType<AwardManager>();
								questManager = FindObjectOfType<QuestManager>();
							}
						}
					}
			}
			
			if(touchCount < previousTouchCount)
			{
				previousTouchCount = touchCount;
				ray = Camera.main.ScreenPointToRay((Vector3)UICamera.lastTouchPosition);

				if (Physics.Raycast (ray, out hit)) 
				{
					if(hit.transform == transform)
					{
						if(awardManager != null)
						{
							awardManager.isLocationItem = true;
							awardManager.currentLocationItem = spawnReward;
						}
						
						if(canClick)
						{
							TweenAnimation();
							SoundShot.PlaySoundShot(GameUISounds.SoundFXs.LocationInteraction);
							
							// Resets every item's look state before this item starts its own
							// routine.
							foreach (InteractiveLocationItem item in items) 
							{
								if(item.routine != null)
								{
									StopCoroutine(item.routine);
									item.timer = 0;
									item.isLooking = false;
									item.routine = null;
								}
							}
							
							routine = LookAtEnvironment();
							StartCoroutine (routine);
						}
						
						if(isDebug)
						{
							DebugReward();
						}
						//Check and see if we haven't interacted with this item recently.
						else if(GameTimeManager.GetEpochTime() - Player.Instance.LastTimeLocationItemWasInteractedWith(locationID) > timeInSecondsUntilNewPress || Player.Instance.LastTimeLocationItemWasInteractedWith(locationID) == 0)
						{
							//Spawn rewards.
							float rand = Random.Range(0,101);
							
							Debug.Log("Range: " + rand);
							
							// With int arguments the roll is 0 to 100. A roll of 90 to 94 gives
							// food and 96 to 100 may give a journal item, so 95 and anything up to
							// 89 give nothing. For example, a roll of 92 queues one random
							// foodIndex entry.
							if(rand > 89 && rand < 95) 
							{
								Debug.Log("Location Item Won: FOOD!");
								
								int i = Random.Range(0, foodIndex.Length);
								Player.Instance.QueueAward(foodIndex[i], 1);
							}
							else if(rand > 95)
							{
									// A journal reward also needs 300 seconds since the last one,
									// or no earlier journal award at all.
									if(GameTimeManager.GetEpochTime() - Player.Instance.LastTimeLocationJournalItemWasAwarded() > 300 || Player.Instance.LastTimeLocationJournalItemWasAwarded() == 0)
									{
										Debug.Log("Location Item Won: JOURNAL!");
										
										questManager.QuestComplete();
										Player.Instance.HasWonLocationJournalItem();
									}
							}
							
							// The time is stored whether or not the roll won anything, which
							// restarts this location's wait.
							Player.Instance.HasInteractedWithLocationItem(locationID);
							
							if(pawPrintControllerScript.enabled)
							{
								pawPrintControllerScript.RemoveFromPool(pawPrintFadeScript);
							}
						}
					}
				}
			}
		}
		else if(ScreenManager.Instance.CurrentScreen != ScreenType.CharacterScreen)
		{
			coll.enabled = false;
		}
	}
	
	void TweenAnimation()
	{		
		switch (tweenType)
		{
			case ETweenType.None:
				Debug.Log ("No tween selected, please select what tween type you would like this object to use.");
				break;
			case ETweenType.Rotation:
				if(tweenRotation != null)
				{
					// canClick stays false until Delay finishes. With a reverse time of 1 second,
					// Invoke fires at 1 s, the reverse starts at 2 s and clicks resume at 3 s.
					canClick = false;
					tweenRotation.PlayForward();
					tweenRotation.ResetToBeginning();
					tweenRotation.PlayForward();
					Invoke("PlayReverse", tweenRotationTimeBeforeReverse);
				}
				else
				{
					Debug.Log ("No Tween Rotation component attached to game object. Please add one if you wish to use this tween.");
				}
				break;
			case ETweenType.Scale:
				StartCoroutine (PunchScale ());
				break;
			case ETweenType.Shake:
				StartCoroutine (PunchRotation ());
				break;
		}
	}
	
	public void PlayReverse()
	{
		if(transform.gameObject.activeInHierarchy)
		{	
			StartCoroutine (Delay());
		}
	}
	
	IEnumerator Delay()
	{
		yield return new WaitForSeconds(tweenRotationTimeBeforeReverse);
		tweenRotation.PlayReverse();
		yield return new WaitForSeconds(tweenRotationTimeBeforeReverse);
		canClick = true;
	}
	
	IEnumerator PunchScale()
	{
		// A running iTween is removed and the scale reset, so repeated taps don't stack punches;
		// the new punch starts at the end of the frame.
		if(GetComponent<iTween>() != null)
		{
			Destroy(GetComponent<iTween>());
		}
		
		transform.localScale = originScale;
		
		yield return new WaitForEndOfFrame();
		
		iTween.PunchScale(transform.gameObject, new Vector3(punchScaleAmount.x, punchScaleAmount.y, punchScaleAmount.z), punchScaleTime);

	}
	
	IEnumerator PunchRotation()
	{
		if(GetComponent<iTween>() != null)
		{
			Destroy(GetComponent<iTween>());
		}
		
		transform.rotation = originRotation;
		
		yield return new WaitForEndOfFrame();
		
		iTween.PunchRotation(transform.gameObject, new Vector3(punchRotationAmount.x, punchRotationAmount.y, punchRotationAmount.z), punchRotationTime);
	}
	
	IEnumerator LookAtEnvironment()
	{
		timer = 0;
		
		if(character == null)
		{
			character = FindObjectOfType<Character>();	
		}
		
		isLooking = true;
		
		// Waits until Update has advanced timer to 3.
		while(timer < 3)
		{
			yield return null;
		}
		
		isLooking = false;
		
	}
	
	private void DebugReward()
	{
		// Debug mode alternates between a food award and a quest completion on each tap, with no
		// wait between rewards.
		toggle = !toggle;
		
		if(toggle)
		{
			int i = Random.Range(0, foodIndex.Length);
			Player.Instance.QueueAward(foodIndex[i], 1);
		}
		else
		{
			questManager.QuestComplete();
		}
	}
}
