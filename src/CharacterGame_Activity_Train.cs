using System.Collections;
using System.Collections.Generic;
using WelteTix;
using UnityEngine;

/// <summary>
/// Train activity: spawns the current character's train set at the origin and removes it on finish.
/// </summary>
public class CharacterGame_Activity_Train : BaseCharacterGame {

    private CharacterGameUI_Activity_Train UIControl;
    
    private Listener l;

    //Prefabs to be spawned at a time
    [Space(10)]
    public GameObject[] trainPrefabs;



	// Use this for initialization
	void Start () {

        isActivity = true;

        //Call base
        base.Start ();

        //Send ready message to character
        Message returnMessage = new Message(this.gameObject, MessageID.AnimEvent, Character.AnimEvent.CHARACTER_GAME_READY.ToString());
        MessageManager.SendToListeners (returnMessage);

        //Get the activity UI type
        UIControl = UIScript as CharacterGameUI_Activity_Train;

        l = new Listener(MessageID.AnimatonEventCallback, this.gameObject, "AnimEvent");
        MessageManager.RegisterListener(l);
    }
    

    /// <summary>
    /// This is our train controller
    /// </summary>
    /// <param name="activate"></param>
    public IEnumerator SetPlayArea(bool activate) {

        ScreenWipeManager.Instance.StartWipe();

        yield return new WaitForSeconds(ScreenWipeManager.Instance.GetEntryTime());
        

        if(activate) {
            //Spawn train
            yield return StartCoroutine(SpawnTrain());
        }
        else {

            //Delete the train, remaining carriages will be deleted by itself
            yield return StartCoroutine(DestroyTrain());

        }

        ScreenWipeManager.Instance.ExitWipe();
    }

    private IEnumerator SpawnTrain() {
        // The character type indexes trainPrefabs, so the array must follow the enum order.
        Instantiate(trainPrefabs[(int)GameModule.CurrentCharacterType], new Vector3(0,0,0), trainPrefabs[(int)GameModule.CurrentCharacterType].transform.rotation);
        yield return null;
    }

    private IEnumerator DestroyTrain() {
        //Destroy the train
        GameObject train = GameObject.FindGameObjectWithTag("TrainSet");

        Destroy(train);

        yield return null;
    }

    private void OnDestroy()
    {
        MessageManager.UnregisterListener(l);
    }

    public override void Finishgame()
    {
        UIControl.FinishPlaying();

        //Send message to End GAME
        Message returnMessage = new Message(this.gameObject, MessageID.AnimEvent, Character.AnimEvent.CHARACTER_GAME_END.ToString());
        MessageManager.SendToListeners(returnMessage);

        SetResults();

        //Delete game
        Destroy(this.gameObject, 3.5f);

        //Reset play area
        StartCoroutine(SetPlayArea(false));
    }
}
