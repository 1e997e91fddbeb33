/*
 * Drives a train that spins about its vertical axis under torque while movement, set from outside,
 * is Left or Right. Update ties the movement state to the animator, the moving sound and the
 * game's calls, and starts a delayed station check when the train stops. It also spots new touches
 * on the train and plays its whistles in turn. Station triggers record whether the train is at a
 * station, and CheckForStation uses that to reward a stop held there.
 */
using UnityEngine;
using System.Collections;

public class Train : MonoBehaviour
{
    public TrainMovement movement;
    public float speed;
    public Transform lookAtTarget;
    public AudioSource trainMoveAudioSource;
    public AudioClip[] hornSFX;
    public AudioClip[] whistleSFX;
    public AudioClip whistleMelody; 
    
    private AudioSource audioSource;
    private int index;
    private Rigidbody rb;
    private Animator anim;
    private CharacterGameUI_Activity_Train game;
    private bool isMoving;
    private bool isAtStation;
    private int touchCount;
    private int previousTouchCount;

    void Start()
    {
        rb = GetComponent<Rigidbody>();
        // Moves the centre of mass onto the local Y axis, keeping its height, so torque turns the
        // body about its own pivot.
        rb.centerOfMass = new Vector3(0, rb.centerOfMass.y, 0);
        anim = GetComponent<Animator>();
        audioSource = GetComponent<AudioSource>();
    }

    void OnEnable ()
    {
        game = FindObjectOfType<CharacterGameUI_Activity_Train>();
    }

    void FixedUpdate()
    {
        if (isMoving && movement == TrainMovement.Left)
        {
            // Inside FixedUpdate, Time.deltaTime returns the fixed step, so each step adds speed
            // times that step as torque.
            rb.AddTorque(Vector3.down * (speed * Time.deltaTime));
        }

        else if (isMoving && movement == TrainMovement.Right)
        {
            rb.AddTorque(Vector3.up * (speed * Time.deltaTime));
        }
    }

    void Update()
    {
        touchCount = UICamera.touchCount;

        switch (movement)
        {
            case TrainMovement.None:
                anim.SetBool("Forward", false);
                anim.SetBool("Back", false);

                // Runs only on the first frame after moving stops, so one station check starts per
                // stop.
                if (isMoving)
                {
                    isMoving = false;
                    StartCoroutine(CheckForStation());
                }

                FadeTrainMoveAudio(false);

                if (game != null)
                {
                    game.StartCoroutine();
                }
                break;

            case TrainMovement.Left:

                if (!isMoving)
                {
                    // The horn plays only when the train starts from rest; hornSFX must hold at
                    // least one clip, since Random.Range(0, 0) returns 0.
                    audioSource.PlayOneShot(hornSFX[Random.Range(0, hornSFX.Length)]);
                    isMoving = true;
                }

                anim.SetBool("Back", true);

                if (game != null)
                {
                    game.StopCoroutine();
                    // Cleared on every moving frame, so the next stop at a station can be rewarded
                    // again.
                    game.hasStoppedAtStation = false;
                }

                FadeTrainMoveAudio(true);
                break;

            case TrainMovement.Right:

                if (!isMoving)
                {
                    audioSource.PlayOneShot(hornSFX[Random.Range(0, hornSFX.Length)]);
                    isMoving = true;
                }

                anim.SetBool("Forward", true);

                if (game != null)
                {
                    game.StopCoroutine();
                    game.hasStoppedAtStation = false;
                }

                FadeTrainMoveAudio(true);
                break;
        }

        // Comparing with the previous count fires once per new finger down, not on every frame it
        // is held: 0 to 1 raycasts, holding at 1 does nothing, and releasing to 0 resets the
        // baseline for the next tap.
        if (touchCount > previousTouchCount) //touchCount increased
        {
            previousTouchCount = touchCount;

            Ray ray = Camera.main.ScreenPointToRay((Vector3)UICamera.lastTouchPosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {
                if (hit.collider.tag == "train")
                {
                    PlayWhistleSFX();
                }
            }
        }

        if (touchCount < previousTouchCount) //touchCount decreased
        {
            previousTouchCount = touchCount;
        }
    }

    void PlayWhistleSFX()
    {
        Debug.Log(index);

        audioSource.PlayOneShot(whistleSFX[index]);

        // With three clips, taps play clips 0, 1 and 2; the third tap wraps index to 0 and sets
        // hasTouchedTrain. game must be set by then, because it is used here without a check.
        index++;

        if (index >= whistleSFX.Length)
        {
            index = 0;

            if (!game.hasTouchedTrain)
            {
                game.hasTouchedTrain = true;
            }
        }
    }

    IEnumerator CheckForStation()
    {
        // Waits 2.5 s; only a train still inside a station trigger at that point, and not already
        // credited, gets the melody and the positive animation event.
        yield return new WaitForSeconds(2.5f);

        if (isAtStation && !game.hasStoppedAtStation)
        {
            game.hasStoppedAtStation = true;
            audioSource.PlayOneShot(whistleMelody);

            Message msg = new Message(this.gameObject, MessageID.AnimEvent, Character.AnimEvent.CHARACTER_GAME_POSITIVE.ToString());
            MessageManager.SendToListeners(msg);
        }
    }

    void FadeTrainMoveAudio(bool isMoving)
    {
        if (isMoving && trainMoveAudioSource.volume < 1f)
        {
            // Changes the volume by half a unit per second, so a full fade takes about two
            // seconds; the argument, not the field, picks the direction.
            trainMoveAudioSource.volume += Time.deltaTime / 2;
        }
        else if (!isMoving && trainMoveAudioSource.volume > 0f)
        {
            trainMoveAudioSource.volume -= Time.deltaTime / 2;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Station")
        {
            isAtStation = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Station")
        {
            isAtStation = false;
        }
    }
}
