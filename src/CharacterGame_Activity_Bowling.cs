using System.Collections;
using System.Collections.Generic;
using WelteTix;
using UnityEngine;

/// <summary>
/// Bowling activity: ten pine-cone pins and a ball, with a reset round fired by a message after
/// each roll; the character is moved out of view while it runs.
/// </summary>
public class CharacterGame_Activity_Bowling : BaseCharacterGame {

    private CharacterGameUI_Activity_Bowling UIControl;
    //bowling resets on event
    private Listener bowlingResetListener;
    //keep reference to character to return
    private Vector3 characterOriginPos;
    private GameObject charObject;
    //base play area transform
    private Transform playAreaTransform;

    /// <summary>
    /// Indexed alongside pineConePins; sized for exactly ten pins, so more pins found in the scene
    /// would overrun it.
    /// </summary>
    private bool[] pineConesBowledOver = new bool[10];
    
    //pins in the level
    private BowlingPineConePin[] pineConePins;
    private Vector3[] pinOriginPositions = new Vector3[10];
    //Set reset delay
    public float bowlingResetDelay = 2.5f;

    //bowling ball stored
    private GameObject bowlingBall;
    /// <summary>
    /// Spawn point for every new ball, relative to nothing but world space; the ball is parented to
    /// the play area afterwards.
    /// </summary>
    private readonly Vector3 bowlingBallOriginPosition = new Vector3(0, 0.5857341f, 2.450001f);
    public GameObject bowlingBallPrefab;

    //bowling Routines
    private Coroutine bowlingResetRoutine;

    //play area
    private PlayArea bowlingPlayArea;

    //pin stuff
    private int previousBowledOverAmount;
    /// <summary>
    /// Pins down in the latest check; a full rack is only reset when this reaches 10.
    /// </summary>
    private int bowledOverCount;
    /// <summary>
    /// Each of these three flags caps a food reward at once per session; they are cleared when the
    /// play area opens.
    /// </summary>
    public bool gottenStrike;
    public bool knockedDownTen;
    public bool knockedDownOne;

    //pin prefab
    public GameObject pinPrefab;


    //Store camera stuff

    private Vector3 originCameraRotation = Vector3.zero;

    private Vector3 bowlingCameraPosition = new Vector3(0, 319, -886.8f);

    private Vector3 startingCameraRotation = new Vector3(2.903617f, 0, 0);


    //sfx
    public AudioClip[] successSfx;
    [SerializeField] private AudioSource successAudioSource;

    /// <summary>
    /// start override
    /// </summary>
    void Start () {
        //Is it an activity, yes so init
        isActivity = true;
        //get activity area
        bowlingPlayArea = FindObjectOfType<PlayArea>();
        //turn on play area
        StartCoroutine(SetPlayArea(true));
        //Call base
        base.Start ();

        //Send ready message to character
        Message returnMessage = new Message(gameObject, MessageID.AnimEvent, Character.AnimEvent.CHARACTER_GAME_READY.ToString());
        MessageManager.SendToListeners (returnMessage);

        //Store the activity UI reference, These types are different to regular games
        UIControl = UIScript as CharacterGameUI_Activity_Bowling;

        //Bowling resets on event
        bowlingResetListener = new Listener(MessageID.OnBowlingResetTrigger, gameObject, "StartBowlingResetRoutine");
        MessageManager.RegisterListener(bowlingResetListener);
    }

    /// <summary>
    /// Set the play area of the activity
    /// </summary>
    /// <param name="activate"></param>
    IEnumerator SetPlayArea( bool activate )
    {
        // Changes to the scene happen behind the wipe, after its entry time, so the player never
        // sees objects pop in or out.
        ScreenWipeManager.Instance.StartWipe();

        yield return new WaitForSeconds(ScreenWipeManager.Instance.GetEntryTime());

        //activate play area
        bowlingPlayArea.playAreas[0].SetActive(activate);

        //set positions!!! If there are exactly 10 pins, we can set it up!
        if (activate)
        {
            // Pins are looked up once and kept, so a second activation reuses the same array.
            if (pineConePins == null)
                pineConePins = FindObjectsOfType<BowlingPineConePin>();

            // Origin positions are recorded only with a full set of ten; with any other count they
            // stay at their previous values.
            if(pineConePins.Length == 10)
            {
                for(int i = 0; i < pineConePins.Length; i ++)
                {
                    pinOriginPositions[i] = pineConePins[i].originPos;
                }
                previousBowledOverAmount = 0;
            }

            //set strike
            gottenStrike = false;
            knockedDownTen = false;
            knockedDownOne = false;
            
            //set up stuff
            playAreaTransform = GameObject.FindGameObjectWithTag("PlayArea").transform;
            //store character
            charObject = FindObjectOfType<MainCharacter>().gameObject;
            characterOriginPos = charObject.transform.position;
            // Parks the character far above the scene instead of disabling it, so it can be put
            // back at the stored position on exit.
            charObject.transform.position = new Vector3(0, 100, 0);

            //no ball yet?
            if(bowlingBall == null)
            {
                //is the ball in the level?
                bowlingBall = GameObject.FindGameObjectWithTag("BowlingBall");
                // Spawning the ball here, rather than waiting for the first reset, lets physics
                // settle it before the first roll.
                if(bowlingBall == null)
                {
                    //if not spawn it so that the physics system can make it sleep
                    GameObject newBall = Instantiate(bowlingBallPrefab, bowlingBallOriginPosition, Quaternion.identity, playAreaTransform);
                    bowlingBall = newBall;
                }
            }

            // Stored before the override so the exit branch can restore the player's camera angle.
            originCameraRotation = Camera.main.transform.localEulerAngles;

            //manually set camera
            Camera.main.gameObject.GetComponent<ParralaxCameraEffect>().OverrideFixedCameraPosition(bowlingCameraPosition, bowlingBall.transform.position);
            Camera.main.transform.localEulerAngles = startingCameraRotation;



        } else
        {

            //stop resetting
            if (bowlingResetRoutine != null)
                StopCoroutine(bowlingResetRoutine);

            // Assumes the activate branch ran first; charObject is only set there.
            charObject.transform.position = characterOriginPos;


            UIControl.FinishPlaying();
            
            //Send message to End GAME
            Message returnMessage = new Message(this.gameObject, MessageID.AnimEvent, Character.AnimEvent.CHARACTER_GAME_END.ToString());
            MessageManager.SendToListeners(returnMessage);
            
            // Pins are reset before results are sent, so the reward screen never shows a
            // half-knocked rack.
            ClearPins();

            SetResults();

            // The 3.5 second delay lets the end animation and reward UI play before this object
            // goes.
            Destroy(this.gameObject, 3.5f);

            Camera.main.transform.localEulerAngles = originCameraRotation;
            Camera.main.gameObject.GetComponent<ParralaxCameraEffect>().CancelCameraOverridePosition();

        }

        ScreenWipeManager.Instance.ExitWipe();

    }

    /// <summary>
    /// Override finish game, call correct play area order, False is for ending the game
    /// </summary>
    public override void Finishgame()
    {
        // Ending goes through the same wiped coroutine, with false taking the tear-down branch.
        StartCoroutine(SetPlayArea(false));
    }

    /// <summary>
    /// Clear out the pins for skipping
    /// </summary>
    void ClearPins()
    {
        for (int i = 0; i < pineConePins.Length; i++)
        {
            pineConePins[i].ResetPin();
        }
        previousBowledOverAmount = 0;
    }
    


    /// <summary>
    /// Deletes old ball and spawns new ball at pos, resets camera position
    /// </summary>
    public void ResetGame()
    {

        //clean up all pins
        for(int i = 0; i < pineConePins.Length; i ++)
        {
            // Every roll cleans pins up, but only a full rack of 10 puts them all back standing.
            pineConePins[i].CleanUpPin();
        }

        //But get the bowling ball a new one!
        Destroy(bowlingBall);
        // Destroy takes effect at frame end, so the field is cleared now to stop later code using
        // the old ball.
        bowlingBall = null;

        GameObject newBall = Instantiate(bowlingBallPrefab, bowlingBallOriginPosition, Quaternion.identity, playAreaTransform);
        bowlingBall = newBall;

        //reset all pins once all were bowled over
        if(bowledOverCount == 10)
        {
            for(int i = 0; i < pineConePins.Length; i++)
            {
                pineConePins[i].ResetPin();
            }
            previousBowledOverAmount = 0;
        }
            

        // Clearing the handle lets the next reset message start a new round.
        bowlingResetRoutine = null;

        //update manual position
        Camera.main.gameObject.GetComponent<ParralaxCameraEffect>().OverrideFixedCameraPosition(bowlingCameraPosition, bowlingBall.transform.position);
        Camera.main.transform.localEulerAngles = startingCameraRotation;


    }

    /// <summary>
    /// Auto starts bowling reset routine in case it is not started already, keeps things clean
    /// </summary>
    void StartBowlingResetRoutine()
    {
        // Repeated reset messages during one round are ignored while a round is already running.
        if (bowlingResetRoutine == null)
            bowlingResetRoutine = StartCoroutine(BowlingResetRoutine());
    }


    /// <summary>
    /// routinely resets the bowling ball
    /// </summary>
    /// <returns></returns>
    IEnumerator BowlingResetRoutine()
    {
        
        // The delay is split in two: half for pins to settle before counting, half to show the
        // reaction before the reset.
        yield return new WaitForSeconds(bowlingResetDelay / 2);

        //check if any bowled over
        bowledOverCount = 0;

        for (int i = 0; i < pineConePins.Length; i ++)
        {
            pineConesBowledOver[i] = pineConePins[i].CheckBowledOver();

            if (pineConesBowledOver[i])
                bowledOverCount++;
        }

        //Check if successful strike, all pins bowled over
        if (bowledOverCount == 10 && previousBowledOverAmount == 0)
        {
            if(gottenStrike == false)
            {
                gottenStrike = true;
                // A strike pays 3 food only once per session, but the cheer and sound play for
                // every strike.
                AddFood(3);
            }

            Message returnMessage = new Message(this.gameObject, MessageID.AnimEvent, Character.AnimEvent.CHARACTER_GAME_POSITIVE.ToString());
            MessageManager.SendToListeners(returnMessage);

            //Play Success!
            successAudioSource.clip = successSfx[Random.Range(0, successSfx.Length)];
            successAudioSource.Play();
        }
        //Some more pins were bowled over
        else if(bowledOverCount > previousBowledOverAmount && bowledOverCount < 10)
        {
            if(knockedDownOne == false)
            {
                knockedDownOne = true;
                if(gottenStrike == false)
                {
                    AddFood(1);
                    Message returnMessage = new Message(this.gameObject, MessageID.AnimEvent, Character.AnimEvent.CHARACTER_GAME_POSITIVE.ToString());
                    MessageManager.SendToListeners(returnMessage);
                }
            }
            
        }
        else if(bowledOverCount == 10 && previousBowledOverAmount != 0)
        {
            if (knockedDownTen == false)
            {
                knockedDownTen = true;
                AddFood(1);
            }

            Message returnMessage = new Message(this.gameObject, MessageID.AnimEvent, Character.AnimEvent.CHARACTER_GAME_POSITIVE.ToString());
            MessageManager.SendToListeners(returnMessage);
        }
        //if nothing, it must have failed
        else if (bowledOverCount == previousBowledOverAmount)
        {
            Message returnMessage = new Message(this.gameObject, MessageID.AnimEvent, Character.AnimEvent.CHARACTER_GAME_NEGATIVE.ToString());
            MessageManager.SendToListeners(returnMessage);
        }

        // Carried to the next roll so each check compares against pins already down.
        previousBowledOverAmount = bowledOverCount;

        yield return new WaitForSeconds(bowlingResetDelay / 2);
        
        //reset game
        ResetGame();
        

        
    }

    /// <summary>
    /// Clear both things only!
    /// </summary>
    void OnDisable()
    {
        // Runs on any disable, including before destroy, so pins and ball never outlive the
        // activity.
        ClearPins();

        Destroy(bowlingBall);
        bowlingBall = null;
                  
    }

    void OnDestroy () {
        MessageManager.UnregisterListener(bowlingResetListener);
    }
}
