/*
 * Turns a tap on the barrier into a raise or lower animation with a matching sound, or into a
 * blocked animation while a train sits inside its trigger. The trigger callbacks keep that blocked
 * flag, and a solid collision with a train plays a crash sound and broadcasts a negative character
 * event.
 */
using UnityEngine;
using UnityEngine.UI;

public class TrainBarrier : MonoBehaviour
{
	public Animator anim;
	public AudioClip[] trainHitBarrierClips;
	public AudioClip barrierHitTrainClip;
	public AudioClip barrierLowerClip;
	public AudioClip barrierRaisedClip;
	private AudioSource audioSource;
	private bool isBarrierBlocked;
	private bool toggle;
	private int touchCount;
	private int previousTouchCount;
	
	void Start()
	{
		audioSource = GetComponent<AudioSource>();
	}
	
	void Update()
	{
		touchCount = UICamera.touchCount;
		
		// Only a rise in touch count counts as a new tap, and the drop below resets the baseline
		// so the next tap registers.
		if(touchCount > previousTouchCount)
		{
			previousTouchCount = touchCount;
			
			Ray ray = Camera.main.ScreenPointToRay(UICamera.lastTouchPosition);
			
			RaycastHit hit;
			
			if(Physics.Raycast(ray, out hit) && hit.collider.tag == "Barrier" && !hit.collider.isTrigger)
			{
				// Taps are ignored until the current state has played past its end and no
				// transition is running.
				if(anim.GetCurrentAnimatorStateInfo(0).normalizedTime > 1f 
					&& !anim.IsInTransition(0))
				{
					if(isBarrierBlocked)
					{
						anim.SetTrigger("Blocked");
						
						audioSource.PlayOneShot(barrierHitTrainClip);
					}
					else
					{
						toggle = !toggle;
						anim.SetTrigger("Toggle");
						
						if(toggle)
						{
							audioSource.PlayOneShot(barrierLowerClip);
						}
						else
						{
							audioSource.PlayOneShot(barrierRaisedClip);
						}
					}
				}
			}
		}
		
		if(touchCount < previousTouchCount)
		{
			previousTouchCount = touchCount;
		}
	}
	
	void OnCollisionEnter(Collision collision)
	{
		if(collision.gameObject.tag == "train")
		{
			// Integer Random.Range excludes its upper bound, so only clips 0 and 1 are ever
			// chosen.
			audioSource.PlayOneShot(trainHitBarrierClips[Random.Range(0,2)]);
			Message m = new Message(gameObject, MessageID.AnimEvent, Character.AnimEvent.CHARACTER_GAME_NEGATIVE.ToString());
			MessageManager.SendToListeners(m);
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.tag == "train")
		{
			isBarrierBlocked = true;
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		if(other.gameObject.tag == "train")
		{
			isBarrierBlocked = false;
		}
	}
}
