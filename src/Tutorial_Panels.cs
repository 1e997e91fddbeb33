/*
 * Steps through inspector-assigned tutorial panels. Start sets every panel to zero alpha and fades
 * in the one at currentPanel. Each NextPanelHit pops that panel's check icon, fades the panel out,
 * and either fades in the next panel or finishes the tutorial after the last one. checkIcon needs
 * at least as many entries as panelList.
 */
using UnityEngine;
using System.Collections.Generic;

public class Tutorial_Panels : BaseCharacterGameTutorial {
    
    public int currentPanel;

    public List<GameObject> checkIcon;

    public List<GameObject> panelList = new List<GameObject>();

	// Use this for initialization
    void Start()
    {

        //Fade
        foreach (GameObject panel in panelList)
        {

            // Each panel needs a UIWidget, and hiding all of them first leaves only the faded-up
            // panel visible.
            panel.GetComponent<UIWidget>().alpha = 0f;
            
        }

        //Fade Up 0
        FadeUp(panelList[currentPanel]);

	}
	
	// Update is called once per frame
	void Update () {
	
	}


    public override void Setup(CharacterMiniGameScreen.CharacterGameType characterGameType)
    {

        base.Setup(characterGameType);

        // Setup never resets currentPanel, so a nonzero value means panels have already been
        // advanced, and it only logs a warning.
        if(currentPanel != 0){

            WelteTix.DebugLog.Warning("Tutorial_Panels: Looks like this tutorial has been started multiple times!", WelteTix.DebugType.General);

        }


    }

    public void NextPanelHit(){
        // The icon is enlarged to 1.6 and then tweened back to 1 over 0.2 seconds with a bounce.
        checkIcon[currentPanel].transform.localScale = Vector3.one * 1.6f;
        TweenScale.Begin(checkIcon[currentPanel], 0.2f, Vector3.one).method = UITweener.Method.BounceIn;

        //Fade Down Current Panel
        FadeDown(panelList[currentPanel]);
        // With 3 panels, hits at index 0 and 1 move forward, and the hit at index 2 finishes the
        // tutorial.
        if (currentPanel + 1 < panelList.Count)
        {


            //Add 1 to progress
            currentPanel++;

            //Fde Up Panel
            FadeUp(panelList[(int)currentPanel]);

            
        }
        else
        {
            FinishTutorial();

        }





    }

    //Fade Functions
    void FadeUp(GameObject g){
    
        TweenAlpha tweenAlphaFadeUp =  g.GetComponent<TweenAlpha>();

        tweenAlphaFadeUp.ResetToBeginning();
        tweenAlphaFadeUp.PlayForward();

    }

    void FadeDown(GameObject g){
    
        TweenAlpha tweenAlphaFadeUp =  g.GetComponent<TweenAlpha>();
        tweenAlphaFadeUp.PlayReverse();

    }
    
}
