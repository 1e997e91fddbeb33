using UnityEngine;

public class ChangeScreenButton : MonoBehaviour 
{
    public ScreenType screenType;
    public int data;

    SoundShot soundShot;
    float enableAfterTime = 0.6f;
    float enableTime;


    int touchCount;
    int previousTouchCount;

    Camera uiCam;
    Ray ray;
    RaycastHit hit;

    void Awake()
    {
        soundShot = GetComponent<SoundShot>();
    }

    void OnEnable()
    {
        // Releases within 0.6 s of enabling are ignored, and the click sound stays off for the
        // same window.
        enableTime = Time.time + enableAfterTime;

        if(soundShot != null)
        {
            soundShot.enabled = false;
            Invoke("EnableSoundShot", enableAfterTime);
        }

        // Requires an object tagged UICam with a Camera. It is looked up on every enable.
        uiCam = GameObject.FindGameObjectWithTag("UICam").gameObject.GetComponent<Camera>();
    }

    public void Update()
    {
        touchCount = UICamera.touchCount;

        //Touch begins; do nothing
        if (touchCount > previousTouchCount)
        {
            previousTouchCount = touchCount;
        }

        // Acts on release. The touch only needs to end over the button, not start there.
        if (touchCount < previousTouchCount)
        {
            //Ending a touch; raycast to see if we hit this button
            previousTouchCount = touchCount;
            ray = uiCam.ScreenPointToRay(UICamera.lastTouchPosition);

            //The Raycast hit the right button
            if (Physics.Raycast(ray, out hit) && hit.collider.transform == transform)
            {
                if(TutorialManager.Instance != null)
                {
                    // During the tutorial, CharacterScreen works only after the TapCloseButton overlay and
                    // Store only after TapShopButton. Other screens are not gated.
                    if(TutorialManager.Instance.IsPlayingTutorial)
                    {
                        if(screenType == ScreenType.CharacterScreen && 
                        TutorialManager.Instance.LastTutorialOverlay != TutorialOverlayType.TapCloseButton)
                        {
                            //Not ready for button press yet
                            return;
                        }
                        else if(screenType == ScreenType.StoreScreen && 
                        TutorialManager.Instance.LastTutorialOverlay != TutorialOverlayType.TapShopButton)
                        {
                            //Not ready for button press yet
                            return;
                        }
                    }
                }

                if(Time.time > enableTime)
                {
                    ScreenManager.Instance.SetScreen(screenType, data);
                }
            }
        }
    }

    void EnableSoundShot()
    {
        soundShot.enabled = true;
    }
}
