/*
 * Runs a screen transition. A center object shrinks or grows, four side objects stay flush against
 * its rendered edges, and a black background fades in or out. ScaleDown shrinks center to 0.005
 * over 2 seconds and fades the black in over the last 0.3 seconds. ScaleUp grows center to 0.7 and
 * fades the black out. The C and V keys trigger the two transitions.
 */
using UnityEngine;

public class NewScaleTransition : MonoBehaviour {

    [Header("Center")]
    public GameObject center;

    [Header("Sides")]
    public GameObject left;
    public GameObject right;
    public GameObject top;
    public GameObject bottom;

    [Header("BlackBG")]
    public GameObject blackBG;
    
	// Use this for initialization
	void Awake () {

        // Starts the black background fully transparent so that ScaleDown fades it in from
        // nothing. Reading Renderer.material gives this object its own material instance.
        blackBG.GetComponent<Renderer>().material.color = new Color(0,0,0,0);

	}

    public void ScaleDown(){

        iTween.ScaleTo(center, iTween.Hash(
                "scale", new Vector3(0.005f, 0.005f, 0.005f),
                "time", 2f,
                "easetype", "linear"
            )
        );

        // A delay of 1.7 plus a time of 0.3 ends the fade at 2 seconds, the same moment the scale
        // tween finishes.
        iTween.FadeTo(blackBG, iTween.Hash(
                "alpha", 1,
                "time", 0.3f,
                "delay", 1.7f

            )
        );

    }

    public void ScaleUp(){

        iTween.ScaleTo(center, iTween.Hash(
                "scale", new Vector3(0.7f, 0.7f, 0.7f),
                "time", 2f,
                "easetype", "linear"
           )
        );

        // The black clears within 0.3 seconds, long before center finishes growing.
        iTween.FadeTo(blackBG, iTween.Hash(
                "alpha", 0,
                "time", 0.2f,
                "delay", 0.1f

            )
         );


    }
	
	// Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.C))
        {

            ScaleDown();

        }

        if (Input.GetKeyDown(KeyCode.V))
        {

            ScaleUp();

        }

	}

    /// <summary>
    /// Runs after Update each frame, so the sides follow center's scale as it changes.
    /// </summary>
    void LateUpdate(){

        Vector3 leftPOS = center.transform.position;
        leftPOS.x = center.GetComponent<Renderer>().bounds.min.x;
        // Treats half the side's local x scale as its half-width. For example, with bounds.min.x
        // at -3 and a left scale x of 2, left is placed at -4, so its right edge sits at -3.
        leftPOS.x -= left.transform.localScale.x / 2;
        left.transform.position = leftPOS;

        Vector3 rightPOS = center.transform.position;
        rightPOS.x = center.GetComponent<Renderer>().bounds.max.x;
        rightPOS.x += right.transform.localScale.x / 2;
        right.transform.position = rightPOS;

        Vector3 topPOS = center.transform.position;
        topPOS.y = center.GetComponent<Renderer>().bounds.max.y;
        topPOS.y += top.transform.localScale.y / 2;
        top.transform.position = topPOS;

        Vector3 bottomPOS = center.transform.position;
        bottomPOS.y = center.GetComponent<Renderer>().bounds.min.y;
        bottomPOS.y -= bottom.transform.localScale.y / 2;
        bottom.transform.position = bottomPOS;

    }

}
