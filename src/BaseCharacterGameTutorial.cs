/*
 * Base for mini-game tutorials: subclasses override Setup and call FinishTutorial, which sets
 * hasFinished and destroys the object two seconds later.
 */
using UnityEngine;

public class BaseCharacterGameTutorial : MonoBehaviour {

    public bool showTutorial;
    public bool hasFinished;

    protected virtual void FinishTutorial()
    {
        
        hasFinished = true;
        Destroy(this.gameObject, 2f);

    }


    public virtual void Setup(CharacterMiniGameScreen.CharacterGameType characterGameType){



    }

}
