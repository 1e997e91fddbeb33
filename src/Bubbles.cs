/*
 * Grows, resets and removes a set of physics bubbles. Awake records every bubble under the first
 * child along with its original scale and world position. Increase hides the bubbles, puts them
 * back in place and scales them up with a random duration. Wash counts calls, and past 50 it marks
 * the bubbles washed so that Increase can run again. FlyBubblesAway pushes the bubbles sideways
 * and shrinks them to nothing. The methods share the didAnimate and bubblesWashed flags.
 */
using UnityEngine;
using System.Collections.Generic;

public class Bubbles : MonoBehaviour {

    [System.Serializable]
    public struct Bubble
    {
        public Rigidbody rigidbody;
        public Vector3 ogScale;
        public Vector3 ogPosition;

        public GameObject gameObject{

            get{

                return rigidbody.gameObject;

            }

        }
    }

    /// <summary>
    /// Counts Wash calls since the last ResetBubbles.
    /// </summary>
    private int currentWash;
    private bool didAnimate;
    private bool bubblesWashed;

    /// <summary>
    /// Easing used by both the grow tween in Increase and the shrink tween in FlyBubblesAway.
    /// </summary>
    public iTween.EaseType easeType = iTween.EaseType.easeOutElastic;

    private List<Bubble> bubblesList = new List<Bubble>();

    /// <summary>
    /// String names of this class's methods.
    /// </summary>
    public struct Methods
    {
        public static string setup = "SetupBubbles";
        public static string wash = "Wash";
        public static string increase = "Increase";
        public static string hide = "HideAllBubbles";
    }

    void Awake(){

        // Only the direct children of the first child become bubbles, and each one needs a
        // Rigidbody or later velocity writes fail.
        Transform masterBubble = transform.GetChild (0);
        for (int i = 0; i < masterBubble.childCount; i++){

            Transform child = masterBubble.GetChild (i);
            Bubble childBubble = new Bubble();
            childBubble.rigidbody = child.GetComponent<Rigidbody>();
            childBubble.ogScale = child.localScale;
            // This is a world position, so RepositionBubbles restores it with transform.position
            // and not localPosition.
            childBubble.ogPosition = child.position;
            bubblesList.Add (childBubble);

        }

    }

    void Start () {

        SetupBubbles ();

    }

    public void SetupBubbles(){
       
        HideAllBubbles ();
        didAnimate = false;
        RepositionBubbles ();

    }

    void ResetBubbles(){

        bubblesWashed = false;
        HideAllBubbles ();
        RepositionBubbles ();
        currentWash = 0;

    }

    void Increase(){

        // While the bubbles are shown and not yet washed, further Increase calls do nothing. On
        // the first call, or after a wash, the bubbles reset and grow again.
        if (didAnimate && !bubblesWashed) {

            return;

        }

        ResetBubbles ();

        didAnimate = true;

        // Each bubble grows from zero scale, set by ResetBubbles, to its recorded scale over a
        // random 0.5 to 1 seconds.
        LoopBubbleList (delegate(int i) {

            iTween.ScaleTo (bubblesList [i].gameObject, iTween.Hash (
                    "time", Random.Range(0.5f, 1f),
                    "easetype", easeType,
                    "scale", bubblesList [i].ogScale
                )
            );

        });
        
    }

    public void Wash(){

        currentWash++;

        // After a reset, the 51st Wash call is the first to pass this check. Clearing didAnimate
        // lets the next Increase restart the cycle.
        if (currentWash > 50 && !bubblesWashed) {

            DropBubbles ();
            bubblesWashed = true;
            didAnimate = false;

        }

    }

    public void Update(){

    }
    
    public void FlyBubblesAway(){

        // Setting this flag lets a later Increase reset and regrow the bubbles.
        bubblesWashed = true;

        LoopBubbleList (delegate(int i) {

            // Random.Range with int arguments excludes the maximum, so x is 5 to 14 and y is -3 to
            // 2. Acceleration mode ignores the bubble's mass.
            bubblesList [i].rigidbody.AddForce (new Vector3 (Random.Range (5, 15), Random.Range (-3, 3), 0), ForceMode.Acceleration);
            iTween.ScaleTo (bubblesList [i].gameObject, iTween.Hash (
                    "time",  Random.Range(2f, 3f),
                    "easetype", easeType,
                    "scale", Vector3.zero
                )
            );

        });

    }

    public void DropBubbles(){



    }

    [ContextMenu("Set All To Zero")]
    public void HideAllBubbles(){

        LoopBubbleList (delegate(int i) {

            bubblesList [i].gameObject.transform.localScale = Vector3.zero;
            // Clearing velocity keeps a hidden bubble from drifting away from its position.
            bubblesList [i].rigidbody.velocity = Vector3.zero;

        });

    }

    public void RepositionBubbles(){

        LoopBubbleList (delegate(int i) {

            bubblesList [i].rigidbody.velocity = new Vector3();
            bubblesList [i].gameObject.transform.position = bubblesList[i].ogPosition;

        });

    }

    [ContextMenu("Set All To One")]
    public void SetAllToOne(){

        LoopBubbleList (delegate(int i) {

            bubblesList [i].gameObject.transform.localScale = Vector3.one;

        });

    }

    /// <summary>
    /// Passes the index rather than the element so that each delegate reads the stored struct from
    /// the list directly.
    /// </summary>
    public void LoopBubbleList(System.Action<int> action){

        for (int i = 0; i < bubblesList.Count; i++){
            
            action.Invoke (i);

        }

    }

}
