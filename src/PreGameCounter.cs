/*
 * Shows a pre-game countdown. Start shows numbers[0] at once, then UpdateNumber runs every second,
 * hiding visible digits, showing the next one and playing a tick sound. When currentSeconds
 * reaches seconds, it shows go, sets letsGo, plays the end sound, and 0.6 seconds later hides go
 * and the background, sets hasFinished and destroys itself. numbers needs at least seconds
 * entries.
 */
using UnityEngine;

public class PreGameCounter : MonoBehaviour {

    public int seconds;
    public int currentSeconds;

    public bool letsGo;
    public bool hasFinished;


    public AudioClip sfx_countdown;
    public AudioClip sfx_countdownEnd;


    public PreGameCounterNumber[] numbers;
    public PreGameCounterNumber go;

    public PreGameCounterNumber bg;
    public UISprite game;
    
    public bool shake;
    public Vector2 shakeIntensity;
    public float shakeTime;
	
    // Use this for initialization
	void Start () {

        // Copies the shared shake settings into each digit before any of them can be shown.
        SetShakeVars();
        HideVisible();
        // Calling once now shows the first digit at once rather than after the first one-second
        // repeat.
        UpdateNumber();

        InvokeRepeating("UpdateNumber",1f,1f);

	}

    void SetShakeVars()
    {

        foreach (PreGameCounterNumber num in numbers)
        {

            num.shakeScale = shakeIntensity;
            num.shakeTime = shakeTime;

        }

        go.shakeTime = shakeTime;
        go.shakeScale = shakeIntensity;

    }

    void UpdateNumber(){

        // For seconds = 3, the calls at 0, 1 and 2 seconds show numbers[0] through numbers[2], and
        // the call at 3 seconds shows go.
        if(currentSeconds == seconds){

            // Cancelling the repeat here makes go the last step, so the index never passes the end
            // of numbers.
            CancelInvoke("UpdateNumber");

            NGUITools.PlaySound(sfx_countdownEnd);

            HideVisible();
            go.Show();
            letsGo = true;

            if(shake){

                go.Shake();

            }

            Invoke("FadeAndFinish", 0.6f);

        }
        else{

            NGUITools.PlaySound(sfx_countdown);

            HideVisible();
            numbers[currentSeconds].Show();

            if(shake){

                numbers[currentSeconds].Shake();

            }

            currentSeconds++;
            
        }

    }

    void FadeAndFinish(){
        
        hasFinished = true;
        go.Hide();
        bg.Hide();

        Destroy(this.gameObject, 2f);
        
        
    }

    void HideVisible(){

        foreach (PreGameCounterNumber num in numbers){

            // Skips digits that are already fully transparent so their hide tween does not play
            // again.
            if(num.GetComponent<UIWidget>().alpha != 0f){

                num.Hide ();

            }

        }

    }

}
