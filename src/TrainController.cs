/*
 * Drives a track switch that sets the train's direction from taps and swipes. Update compares
 * UICamera.touchCount with the previous frame to detect a touch starting, being held or ending; a
 * touch that starts on the switch's collider toggles it at once, while one that only passes over
 * it is read as a swipe on release. Each change sets the Animator bools Left and Right, fires Next
 * when returning to neutral, plays a random on or off clip and writes the matching TrainMovement
 * to the Train.
 */
using UnityEngine;

public class TrainController : MonoBehaviour
{

    private Animator anim;
    /// <summary>
    /// Which side a tap engages next from neutral; flipped each time a side is switched back to
    /// neutral, so taps cycle neutral, Right, neutral, Left, neutral.
    /// </summary>
    private bool cycleRight = true;

    private int touchCount;
    private int previousTouchCount = 0;
	
	private Train train;

    private bool hasGoneOverSwitch = false;

	
	/// <summary>
	/// Minimum horizontal drag, in screen pixels, for a release to count as a swipe: with a start
	/// at x = 100, the last x must be over 120 or under 80.
	/// </summary>
	private float xLocationBuffer = 20.0f;
	
	
	/// <summary>
	/// Set when the current touch began on the switch, so its release is not also handled as a
	/// swipe; cleared on every release.
	/// </summary>
	private bool clickedOnSwitch = false;

	private Vector3 startTouchLocation;

	private Vector3 currentLastTouch;

    private CharacterGameUI_Activity_Train game;
    
    private AudioSource audioSource;
    public AudioClip[] onClips;
    public AudioClip[] offClips;

    void Start()
    {
        anim = GetComponent<Animator>();
		train = GameObject.FindObjectOfType<Train>();
        audioSource = GetComponent<AudioSource>();
    }

    void OnEnable()
    {
        // we need to check on anable since some dumb pack ni places have inactive objectes
        game = GameObject.FindObjectOfType<CharacterGameUI_Activity_Train>();
    }
	
	
	/// <summary>
	/// Nothing is read while a screen wipe is running, and previousTouchCount is not updated then
	/// either.
	/// </summary>
	void Update(){
		
		touchCount = UICamera.touchCount;
		
		if(!ScreenWipeManager.Instance.isInWipeState)
		{				
			// A new touch resets the swipe state and records its start; on the same frame the
			// held-touch block below also runs, since the counts now match.
			if(touchCount > previousTouchCount){
				
				previousTouchCount = touchCount;
				hasGoneOverSwitch = false;
				
				startTouchLocation = UICamera.lastTouchPosition;


				Ray ray = Camera.main.ScreenPointToRay(UICamera.lastTouchPosition);
				RaycastHit hit;
				if(Physics.Raycast(ray, out hit) && hit.collider.transform == transform){
					
					if(game.hasTouchedController == false){
						game.hasTouchedController = true;
					}
					
					clickedOnSwitch = true;
	                if (cycleRight)
	                {
	                    if (!anim.GetBool("Left") && !anim.GetBool("Right"))
	                    {
                            audioSource.PlayOneShot(onClips[Random.Range(0, onClips.Length)]);
	                        anim.SetBool("Right", true);
							train.movement = TrainMovement.Right;
	                    }
	                    else if (!anim.GetBool("Left") && anim.GetBool("Right"))
	                    {
                            audioSource.PlayOneShot(offClips[Random.Range(0, offClips.Length)]);
	                        anim.SetTrigger("Next");
	                        anim.SetBool("Right", false);
							train.movement = TrainMovement.None;
	                        cycleRight = false;
	                    }
	                    else if (anim.GetBool("Left") && !anim.GetBool("Right"))
	                    {
                            audioSource.PlayOneShot(offClips[Random.Range(0, offClips.Length)]);
	                        anim.SetTrigger("Next");
	                        anim.SetBool("Left", false);
							train.movement = TrainMovement.None;
	                        cycleRight = true;
	                    }
	                }
	                else
	                {
	                    if (!anim.GetBool("Left") && !anim.GetBool("Right"))
	                    {
                            audioSource.PlayOneShot(onClips[Random.Range(0, onClips.Length)]);
	                        anim.SetBool("Left", true);
							train.movement = TrainMovement.Left;
	                    }
	                    else if (anim.GetBool("Left") && !anim.GetBool("Right"))
	                    {
                            audioSource.PlayOneShot(offClips[Random.Range(0, offClips.Length)]);
	                        anim.SetTrigger("Next");
	                        anim.SetBool("Left", false);
							train.movement = TrainMovement.None;
	                        cycleRight = true;
	                    }
	                    else if (!anim.GetBool("Left") && anim.GetBool("Right"))
	                    {
                            audioSource.PlayOneShot(offClips[Random.Range(0, offClips.Length)]);
	                        anim.SetTrigger("Next");
	                        anim.SetBool("Right", false);
							train.movement = TrainMovement.None;

	                        cycleRight = false;
	                    }
	                }
				
				
				}
			}
			
			// While a touch is held, keeps its latest position for the swipe test and remembers
			// whether it has been over the switch at any point.
			if(touchCount == previousTouchCount){
				currentLastTouch = UICamera.lastTouchPosition;
				if(hasGoneOverSwitch==false){
					Ray ray = Camera.main.ScreenPointToRay(UICamera.lastTouchPosition);
					RaycastHit hit;
					if(Physics.Raycast(ray, out hit) && hit.collider.transform == transform){	
						hasGoneOverSwitch = true;
						// do nothing but we're going to check it later
					}
				}
			}
			
			if(touchCount < previousTouchCount){
				
				previousTouchCount = touchCount;
				
				// A swipe counts only if the touch passed over the switch but did not start on it.
				// A right swipe engages Right from neutral or returns Left to neutral, and leaves
				// other states unchanged; the left branch mirrors this.
				if(hasGoneOverSwitch==true && clickedOnSwitch == false){
					
					if(game.hasTouchedController == false){
						game.hasTouchedController = true;
					}
					
					if(currentLastTouch.x > (startTouchLocation.x+xLocationBuffer) ){
		                if (!anim.GetBool("Left") && !anim.GetBool("Right"))
		                {
                            audioSource.PlayOneShot(onClips[Random.Range(0, onClips.Length)]);
		                    anim.SetBool("Right", true);
							train.movement = TrainMovement.Right;
		                }
		                else if (anim.GetBool("Left") && !anim.GetBool("Right"))
		                {
                            audioSource.PlayOneShot(offClips[Random.Range(0, offClips.Length)]);
		                    anim.SetTrigger("Next");
		                    anim.SetBool("Left", false);
							train.movement = TrainMovement.None;
		                    cycleRight = true;
		                }
						
						
						
					}else if(currentLastTouch.x < (startTouchLocation.x-xLocationBuffer)){
		                if (!anim.GetBool("Left") && !anim.GetBool("Right"))
		                {
                            audioSource.PlayOneShot(onClips[Random.Range(0, onClips.Length)]);
		                    anim.SetBool("Left", true);
							train.movement = TrainMovement.Left;
		                }
		                else if (!anim.GetBool("Left") && anim.GetBool("Right"))
		                {
                            audioSource.PlayOneShot(offClips[Random.Range(0, offClips.Length)]);
		                    anim.SetTrigger("Next");
		                    anim.SetBool("Right", false);
							train.movement = TrainMovement.None;

		                    cycleRight = false;
		                }
					}
				}
				clickedOnSwitch = false;
			}
		}
	}
}
