/*
 * Scales this object evenly from a two-finger pinch or, when there is no pinch, from the mouse
 * scroll wheel, keeping the scale between fScaleMin and fScaleMax.
 */
using UnityEngine;

public class PinchZoom : MonoBehaviour
{
    public float zoomSpeed = -0.05f;
    public float fScaleMin = 0.25f;
    public float fScaleMax = 4.0f;
    public float fCurrentScale = 1.0f;

    private float screenHeight = 2048f;

	// Use this for initialization
	void Start () {
        UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);
        screenHeight = root.manualHeight;

        float magicNumber = 1024f; // this is our base screen height
        // The minimum scale grows with the UI root height: 2048 gives 1.0 and 1536 gives 0.75.
        fScaleMin = screenHeight / (2 * magicNumber);
	}
	
	void FixedUpdate () {
        float scroll = Input.GetAxis("Mouse ScrollWheel");
        if (Input.touchCount == 2)
        {
            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);

            Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
            Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

            float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
            float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

            float deltaMagDiff = prevTouchDeltaMag - touchDeltaMag;

            // zoomSpeed is negative, so spreading the fingers 20 px further apart adds 20 * 0.05 =
            // 1.0 to the scale.
            fCurrentScale += deltaMagDiff * zoomSpeed;
            fCurrentScale = Mathf.Clamp(fCurrentScale, fScaleMin, fScaleMax);
            transform.localScale = new Vector3(fCurrentScale, fCurrentScale, fCurrentScale);
        }
        else if (scroll != 0.0f)
        {
            // Each unit of wheel input counts five times as much as a pixel of pinch, and has the
            // same sign convention.
            fCurrentScale += scroll * zoomSpeed * 5.0f;
            fCurrentScale = Mathf.Clamp(fCurrentScale, fScaleMin, fScaleMax);
            transform.localScale = new Vector3(fCurrentScale, fCurrentScale, fCurrentScale);
        }
	}
}
