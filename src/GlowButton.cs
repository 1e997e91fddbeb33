using UnityEngine;

/// <summary>
/// Handles sparkles when you release/press the button
/// 
/// IMPORTANT: Make sure to remove this if this becomes a monetized button
/// </summary>
[RequireComponent(typeof(TweenAlpha))]
[RequireComponent(typeof(UISprite))]
[RequireComponent(typeof(UIEventTrigger))]
public class GlowButton : MonoBehaviour
{
    private TweenAlpha alphaTween;
    private UISprite glowSprite;

    /// <summary>
    /// The tweens are added as listeners in code, so nothing needs to be wired up in the Inspector.
    /// </summary>
    private void Awake()
    {
        alphaTween = GetComponent<TweenAlpha>();
        glowSprite = GetComponent<UISprite>();

        UIEventTrigger trigger = GetComponent<UIEventTrigger>();
        trigger.onPress.Add(new EventDelegate(this, "OnPressButton"));
        trigger.onRelease.Add(new EventDelegate(this, "OnReleaseButton"));
    }

    /// <summary>
    /// Stops the pulse and holds the glow at full white while the button is pressed.
    /// </summary>
    public void OnPressButton()
    {
        alphaTween.enabled = false;
        glowSprite.color = Color.white;
    }

    /// <summary>
    /// Restarts the alpha pulse from its first frame after the button is released.
    /// </summary>
    public void OnReleaseButton()
    {
        alphaTween.ResetToBeginning();
        alphaTween.PlayForward();
    }

    /// <summary>
    /// Awake runs before the first OnEnable, so alphaTween is already set here.
    /// </summary>
    private void OnEnable()
    {
        alphaTween.ResetToBeginning();
        alphaTween.PlayForward();
    }
}
