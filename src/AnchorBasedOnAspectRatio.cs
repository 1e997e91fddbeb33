using UnityEngine;

/// <summary>
/// Anchor specified widget based on aspect ratio of device. Be definition, any device with narrower than 9:16 is quite tall. Those taller devices include the cases:
/// Samsung galaxy G8 with 2:1 Aspect
/// iPhone X with 2.164:1 aspect
/// </summary>
public class AnchorBasedOnAspectRatio : MonoBehaviour
{
    public GameObject anchorTo; // anchor the widget to which gameobject? 
    [Tooltip("Apply anchor is aspect ratio is taller than 9:16, for example Galaxy G8 and iPhone X")]  
    public bool anchorIfLessThan9_16 = false;

    UIWidget widget;
    /// <summary>
    /// The anchor is applied once in Awake. A later change of screen size or orientation does not
    /// re-anchor the widget.
    /// </summary>
    void Awake()
    {
        widget = GetComponent<UIWidget>();
        UpdateAnchor();
    }
	// Use this for initialization
	void Start ()
    {	
	}
	
	// Update is called once per frame
	void Update ()
    {	
	}

    /// <summary>
    /// Anchors only when width/height is below 9/16 = 0.5625. For example, 1080x2160 gives 0.5 and
    /// is anchored, while 1080x1920 gives exactly 0.5625 and is not. Zero offsets pin all four
    /// edges to anchorTo.
    /// </summary>
    void UpdateAnchor()
    {
        // if the device aspect ratio is less than usual phone aspect ratio 9:16, set the anchoring to push the actor down, the side will have more margins
        if (anchorIfLessThan9_16 && widget && (float)Screen.width / (float)Screen.height < 1.0f * 9.0f / 16.0f)
        {
            widget.SetAnchor(anchorTo);
            widget.leftAnchor.absolute = 0;
            widget.rightAnchor.absolute = 0;
            widget.topAnchor.absolute = 0;
            widget.bottomAnchor.absolute = 0;
        }
    }
}
