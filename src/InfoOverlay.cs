/*
 * Overlay box that shows a localized message at the top, centre or bottom of the safe area and
 * announces its closing through MessageManager. Show positions the box and fades it in; Hide fades
 * it out, or clears it at once, and then sends TutorialInfoOverlayClosed.
 */
using UnityEngine;

public class InfoOverlay : MonoBehaviour
{
    public GameUISounds.SoundFXs CloseOverlaySound = GameUISounds.SoundFXs.None;

    public UIWidget DeselectButton = null;
    public UILabel InfoLabel = null;
    public UISprite InfoBox = null;
    public UISprite CheckWidget = null;
    public UISprite CheckIcon = null;


    public UIWidget TopAnchor = null;
    public UIWidget CenterAnchor = null;
    public UIWidget BottomAnchor = null;

    private void OnEnable()
    {
        DeselectButton.SetAnchor(ScreenManager.Instance.safeArea);
        TopAnchor.SetAnchor(ScreenManager.Instance.safeArea);
        CenterAnchor.SetAnchor(ScreenManager.Instance.safeArea);
        BottomAnchor.SetAnchor(ScreenManager.Instance.safeArea);
    }

    private void Update()
    {
        
    }

    /// <summary>
    /// Any pivot other than Top or Bottom falls back to the centre anchor. The box copies the
    /// chosen widget's four anchors and fades from 0 to 1 over 0.1 s, and the tick and deselect
    /// button are shown only when blockInteractionAndShowTick is true.
    /// </summary>
    public void Show(string translationKey, bool blockInteractionAndShowTick = true, UIWidget.Pivot placement = UIWidget.Pivot.Center)
    {
        InfoBox.SetAnchor(ScreenManager.Instance.safeArea);

        UIWidget widget = CenterAnchor;
        switch (placement)
        {
            case UIWidget.Pivot.Top:
                {
                   widget = TopAnchor;
                  break;
                }
            case UIWidget.Pivot.Bottom:
                {
                    widget = BottomAnchor;

                    break;
                }
        }
        InfoBox.topAnchor = widget.topAnchor;
        InfoBox.bottomAnchor = widget.bottomAnchor;
        InfoBox.leftAnchor = widget.leftAnchor;
        InfoBox.rightAnchor = widget.rightAnchor;
        InfoLabel.text = Localization.Get(translationKey);
        InfoBox.alpha = 0f;
        TweenAlpha.Begin(InfoBox.gameObject, 0.1f, 1.0f);
        NGUITools.SetActive(CheckWidget.gameObject, blockInteractionAndShowTick);
        NGUITools.SetActive(DeselectButton.gameObject, blockInteractionAndShowTick);
    }

    /// <summary>
    /// The immediate path sends the closed message at once, without tweens. Otherwise, if the tick
    /// is visible it bounces from 1.6 back to 1 with the close sound, and the 0.1 s fade-out is
    /// delayed by that 0.1 s; the message is sent when the fade finishes, and the handler is added
    /// as one-shot so it does not fire on later fades.
    /// </summary>
    public void Hide(bool immediatly = false)
    {
        if(immediatly)
        {
            NGUITools.SetActive(DeselectButton.gameObject, false);
            InfoBox.alpha = 0f;
            OnHideComplete();
        }
        else
        {
            float delay = 0;
            if (NGUITools.GetActive(CheckIcon.gameObject))
            {
                CheckIcon.transform.localScale = Vector3.one * 1.6f;
                TweenScale.Begin(CheckIcon.gameObject, 0.1f, Vector3.one).method = UITweener.Method.BounceIn;
                delay = 0.1f;
                AudioClipInfo clip = GameUISounds.Instance.GetAudioClip(CloseOverlaySound);
                NGUITools.PlaySound(clip.audioClip, clip.volume, clip.pitch);
            }
            NGUITools.SetActive(DeselectButton.gameObject, false);
            TweenAlpha tweener = TweenAlpha.Begin(InfoBox.gameObject, 0.1f, 0f);
            tweener.delay = delay;
            EventDelegate.Add(tweener.onFinished, OnHideComplete, true);
        }
    }
    
    private void OnHideComplete()
    {
        MessageManager.SendToListeners(new Message(this.gameObject, MessageID.TutorialInfoOverlayClosed));
    }
}
