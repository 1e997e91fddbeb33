/*
 * Builds one tutorial panel per localization key of the form TUTORIAL_<TYPE>_PANEL_n, counting up
 * from 1. The first key uses the template panel, and each later key uses a clone of it. Setup
 * fades in the first panel. Each ProcessHit fades the current panel out and the next one in, and
 * after the last panel it disables the collider and finishes the tutorial.
 */
using UnityEngine;
using System.Collections.Generic;

public class Tutorial_Default : BaseCharacterGameTutorial {
    
    [Header("Panels")]
    public GameObject panel;

    private List<GameObject> tutorialPanels;
    
    private int currentPanel;
    private int NumberOfTutorialPanels;

    public GameObject collider;

	// Use this for initialization
	void Start () {
	
	}

    public override void Setup(CharacterMiniGameScreen.CharacterGameType characterGameType)
    {

        // Sets the template label to the raw key before any counting. On a first Setup the counter
        // is still 0, so this is the _PANEL_1 key, and the loop replaces it with the localized
        // text when that key exists.
        panel.GetComponentInChildren<UILabel>().text = "TUTORIAL_" + characterGameType.ToString().ToUpper() + "_PANEL_" + (NumberOfTutorialPanels+1);

        currentPanel = 0;
        NumberOfTutorialPanels = 0;

        tutorialPanels = new List<GameObject>(){panel};

        // If keys _PANEL_1 to _PANEL_3 exist, the loop runs three times, adds two clones and
        // leaves the count at 3.
        while(Localization.Exists("TUTORIAL_" + characterGameType.ToString().ToUpper() + "_PANEL_" + (NumberOfTutorialPanels+1))){

            if(NumberOfTutorialPanels > 0){

                GameObject g = NGUITools.AddChild(this.gameObject, panel);
                tutorialPanels.Add(g);

            }

            // Indexing by the count works because the template fills index 0 and each clone is
            // added just before its own index is read.
            UILabel label = tutorialPanels[NumberOfTutorialPanels].GetComponentInChildren<UILabel>();

            label.text = Localization.Get("TUTORIAL_" + characterGameType.ToString().ToUpper() + "_PANEL_" + (NumberOfTutorialPanels+1));

            NumberOfTutorialPanels++;

            //Just in case
            if(NumberOfTutorialPanels > 10){

                break;

            }
            
        }

        // If no key exists, the count stays 0 but the template is still faded up.
        FadeUp(tutorialPanels[currentPanel]);

        base.Setup (characterGameType);

    }

    public void ProcessHit(){

        currentPanel++;
        

        // With 3 panels, the third hit makes currentPanel 3, which fades out index 2 and finishes.
        if(currentPanel >= NumberOfTutorialPanels){

            FadeDown(tutorialPanels[currentPanel-1]);

            Finish();


        }

        else{
          
            FadeDown(tutorialPanels[currentPanel-1]);

            FadeUp(tutorialPanels[currentPanel]);

        }

    }

    void Finish(){
    
        collider.SetActive(false);

        FinishTutorial ();

    }

    void FadeUp(GameObject g){
    
        TweenAlpha tweenAlphaFadeUp =  g.GetComponent<TweenAlpha>();

        tweenAlphaFadeUp.ResetToBeginning();
        tweenAlphaFadeUp.PlayForward();

    }

    /// <summary>
    /// Plays the tween backward from its current state without resetting it first, unlike FadeUp.
    /// </summary>
    void FadeDown(GameObject g){
    
        TweenAlpha tweenAlphaFadeUp =  g.GetComponent<TweenAlpha>();
        tweenAlphaFadeUp.PlayReverse();

    }

}
