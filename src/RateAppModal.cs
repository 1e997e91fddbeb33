/*
 * A three-step rating prompt that first asks whether the player enjoys the game. Yes moves to the
 * rating question and no moves to the feedback question. At either later step, yes opens a web
 * page and no destroys the modal. Each step change calls base.Awake again, shows the next message
 * and returns false; a final answer returns true.
 */
using UnityEngine;

public class RateAppModal : MessageBoxBase
{
    public enum Steps
    {
        AskEnjoyingGame,
        AskRateGame,
        AskFeedbackGame
    }
    public Steps step;
    public GameObject modalPrefab;
    /// <summary>
    /// Needs at least three entries, in the order of Steps, because the step's integer value
    /// indexes it. Awake overwrites each key with its localized text.
    /// </summary>
    public string[] localizationStrings;
        
    public override void Awake()
    {
        localizationStrings[0] = Localization.Get(localizationStrings[0]);
        localizationStrings[1] = Localization.Get(localizationStrings[1]);
        localizationStrings[2] = Localization.Get(localizationStrings[2]);

        MessageBoxPrefab = modalPrefab;
        base.Awake();
        step = Steps.AskEnjoyingGame;
        // The body text is set after base.Awake, because messageBox is only used once base.Awake
        // has run.
        messageBox.SetBodyMessage(localizationStrings[(int)step]);

    }

    public override bool OnCustomResponse(string response)
    {
        // Any response other than exactly "yes" takes the negative path.
        if(response == "yes")
        {
            return HandleResponsePositive();
        }
        else
        {
            return HandleResponseNegative();
        }
    }

    private bool HandleResponseNegative()
    {
        switch(step)
        {
            case Steps.AskEnjoyingGame:           
                step = Steps.AskFeedbackGame;
                base.Awake();
                messageBox.SetBodyMessage(localizationStrings[(int)step]);
                return false;

            case Steps.AskRateGame:
            case Steps.AskFeedbackGame:
                GameObject.Destroy(gameObject);                
            break;
        }
        return true;
    }
    private bool HandleResponsePositive()
    {
       
        switch(step)
        {
            case Steps.AskEnjoyingGame:           
                step = Steps.AskRateGame;
                base.Awake();
                messageBox.SetBodyMessage(localizationStrings[(int)step]);
                return false;

            // A positive answer at either final step opens a URL but does not destroy the modal
            // here.
            case Steps.AskRateGame:
                OnRateApp();
            break;

            case Steps.AskFeedbackGame:
                OnContactUs();
            break;
        }

        return true;
    }

    void OnRateApp()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.examplestudio.examplegame");
    }
    void OnContactUs()
    {
        Application.OpenURL("http://www.studio.example/contact-us/");                
    }
}
