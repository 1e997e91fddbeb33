/*
 * Runs a scale-based screen transition with NGUI sides. ScaleDown snaps center to 120 and tweens
 * it down to 1 while fullblackIn plays. ScaleUp resets center to the origin at zero scale and
 * tweens it up to 180, 180, 160 while fullblackOut plays. The A and D keys trigger them, and every
 * frame the sides' anchors are recomputed so they follow center. SetAllColors tints every side.
 */
using UnityEngine;

public class ScaleTransition : MonoBehaviour {

    [Header("Objects")]
    public GameObject center;
    public GameObject[] sides;

    public TweenAlpha fullblackIn;
    public TweenAlpha fullblackOut;

    [Header("Sacaling")]
    public float time;
    public iTween.EaseType easeType;

    [Header("Color")]
    public Color color;


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
    void Update()
    {

        if (Input.GetKeyDown(KeyCode.A))
        {

            ScaleDown();

        }
        if (Input.GetKeyDown(KeyCode.D))
        {

            ScaleUp();

        }

        // Re-evaluating the anchors each frame lets the sides track center while its scale is
        // tweening.
        foreach (GameObject side in sides){

            side.GetComponent<UIWidget>().ResetAndUpdateAnchors();

        }
	}   

    public void ScaleDown(){

        Debug.Log("ScaleDown");
        // Snaps to a large starting scale before tweening down; the target z of 0 flattens center
        // at the end.
        center.transform.localScale = new Vector3(120, 120, 1);

        iTween.ScaleTo(center, iTween.Hash(
                "scale", new Vector3(1, 1, 0),
                "time", time,
                "easetype", easeType
          )
        );

        fullblackIn.ResetToBeginning();
        fullblackIn.PlayForward();

    }

    public void ScaleUp(){
        Debug.Log("ScaleUp");

        // Re-centering before growing keeps center expanding from the origin of its parent.
        center.transform.localPosition = Vector3.zero;
        center.transform.localScale = Vector3.zero;

        iTween.ScaleTo(center, iTween.Hash(
                "scale", new Vector3(180, 180, 160),
                "time", time,
                "easetype", easeType
               )
        );

        fullblackOut.ResetToBeginning();
        fullblackOut.PlayForward();

    }

    public void SetAllColors(){
    
        // Every side needs a UISprite, or this lookup returns null.
        foreach (GameObject side in sides){

            side.GetComponent<UISprite>().color = color;

        }
    
    }
}
