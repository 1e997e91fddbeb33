/*
 * Shows or hides this sign sprite according to whether SignPostManager has its type enabled, and
 * turns originalBook the opposite way so only one book sprite is visible. Awake registers for
 * OnSignPostChange messages and applies the current state at once, and OnDestroy removes the
 * listener.
 */
using UnityEngine;

public class BookSignPostToggle : SignPostToggleBase
{
    //Turn off the other sprite that handles the display of the book if not in the corner. 
    public UISprite originalBook;

    void Awake()
    {
        // Captured before the first OnUpdateSign so that Hide can restore the scale a tween may
        // have changed.
        originalSize = this.transform.localScale;
 
        signSprite = GetComponent<UISprite>();

        MessageManager.RegisterListener(new Listener(MessageID.OnSignPostChange, gameObject, "OnUpdateSign"));
        OnUpdateSign();

        if(getTweenFromManager)
        {
            TweenScale tweenScale;
            if(((tweenScale = GetComponent<TweenScale>()) == null))
            {
                // An added tween starts disabled, so it plays only once Show enables it.
                tweenScale = gameObject.AddComponent<TweenScale>();
                tweenScale.enabled = false;
            }

            SignPostManager.SetTweenScaleSettings(ref tweenScale, SignPostTweenType.bookTweenScale);
        }
    }

    void OnDestroy()
    {
        MessageManager.UnregisterListeners(gameObject);
    }

    private void Show()
    {
        // When ignoreManagerCheck is set, neither Show nor Hide changes anything.
        if(ignoreManagerCheck) return;

        if(signSprite != null) signSprite.enabled = true;

        if(tweenScale && GetComponent<TweenScale>() != null)
           GetComponent<TweenScale>().enabled = true;       

        
        originalBook.enabled = false;
    }

    private void Hide()
    {
        if(ignoreManagerCheck) return;

        if(hideSprite && signSprite != null) signSprite.enabled = false;

        if(tweenScale && GetComponent<TweenScale>() != null)
           GetComponent<TweenScale>().enabled = false;


        originalBook.enabled = true;
        transform.localScale = originalSize;
    }

    private void OnUpdateSign()
    {
        if(SignPostManager.isEnabled(type))
            Show();
        else
            Hide();
    }
}
