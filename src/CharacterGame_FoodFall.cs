/*
 * Runs the falling-food game: Start enables its no-timer UI after base setup, and Finishgame
 * records results, closes that UI and removes the object after 3.5 seconds.
 */
using UnityEngine;
using WelteTix;

public class CharacterGame_FoodFall : BaseCharacterGame {

    private CharacterGameUI_FoodFallNoTimer UIControl;
	// Use this for initialization
	void Start () {
        base.Start ();

        UIControl = UIScript as CharacterGameUI_FoodFallNoTimer;

        UIControl.enabled = true;
	}

    //============================================================================================

    public override void Finishgame()
    {
        SetResults();
        UIControl.FinishUI();

        Destroy(this.gameObject, 3.5f);
    }
}
