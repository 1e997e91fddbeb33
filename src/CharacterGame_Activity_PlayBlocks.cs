/*
 * Runs the block-play activity for the current character. Start sends the ready event and
 * registers an animation-callback listener, and SetPlayArea wraps the spawning or clearing of
 * blocks in a screen wipe. Blocks come from the current character's prefab array and are placed on
 * PlayArea spawn points, one per frame. Finishgame ends the UI, sends the end event, records
 * results, schedules its own destruction and clears the blocks through SetPlayArea(false).
 */
using System.Collections;
using System.Collections.Generic;
using WelteTix;
using UnityEngine;

public class CharacterGame_Activity_PlayBlocks : BaseCharacterGame {

    private CharacterGameUI_Activity_PlayBlocks UIControl;
    
    private Listener l;

    //This is where the blocks are spawned
    private PlayArea playArea;

    //Prefabs to be spawned at a time
    [Space(10)]
    public GameObject[] peterBlockPrefabs;
    public GameObject[] benjaminBlockPrefabs;
    public GameObject[] lilyBlockPrefabs;

    /// <summary>
    /// Blocks spawned per session. Each character's prefab array needs at least this many entries,
    /// and PlayArea.spawnPositions needs twice as many when the narrow-screen layout is used.
    /// </summary>
    public int numberOfBlocks = 5;

    void Start () {

        isActivity = true;

        //Call base
        base.Start ();

        //Send ready message to character
        Message returnMessage = new Message(this.gameObject, MessageID.AnimEvent, Character.AnimEvent.CHARACTER_GAME_READY.ToString());
        MessageManager.SendToListeners (returnMessage);

        //Get the activity UI type
        UIControl = UIScript as CharacterGameUI_Activity_PlayBlocks;

        l = new Listener(MessageID.AnimatonEventCallback, this.gameObject, "AnimEvent");
        MessageManager.RegisterListener(l);
    }
    

    /// <summary>
    /// Sets up or clears the blocks play area
    /// </summary>
    /// <param name="activate"></param>
    public IEnumerator SetPlayArea(bool activate) {

        ScreenWipeManager.Instance.StartWipe();

        // Blocks change only after the wipe has covered the screen, and ExitWipe runs only after
        // the spawn or destroy coroutine has finished.
        yield return new WaitForSeconds(ScreenWipeManager.Instance.GetEntryTime());

        //Get the activity area
        playArea = FindObjectOfType<PlayArea>();

        //activate the character's play area
        playArea.playAreas[(int)GameModule.CurrentCharacterType].SetActive(activate);

        if(activate) {
            //Spawn active blocks
            yield return StartCoroutine(SpawnBlocks(GameModule.CurrentCharacterType));
        }
        else {
            //Delete the blocks
            yield return StartCoroutine(DestroyBlocks());
        }

        ScreenWipeManager.Instance.ExitWipe();
    }

    private IEnumerator SpawnBlocks(CharacterType character) {

        float aspectRatio = 0f;
        // This is width over height. A portrait 1080x2400 screen gives 0.45, under the 0.5 cut, so
        // it takes the narrow layout; 1080x1920 gives 0.5625 and does not.
        aspectRatio = (float)Screen.width / (float)Screen.height;
        bool iPhoneXDetected = false;

        if(aspectRatio < 0.5f) //pick an aspect ratio that works for you
        {
            iPhoneXDetected = true;
            
        }

        for (int i = 0; i < numberOfBlocks; i++) 
        {
            GameObject block;
            if (character == CharacterType.Peter)
            {
                if (iPhoneXDetected)
                {
                    // Narrow screens use the second group of spawn points at index i +
                    // numberOfBlocks, which is points 5 to 9 for the default of 5, and shrink each
                    // block to 0.8 scale.
                    block = Instantiate(peterBlockPrefabs[i], playArea.spawnPositions[i + numberOfBlocks].transform.position, peterBlockPrefabs[i].transform.rotation);
                    block.transform.localScale = Vector3.one * 0.8f;
                    block.transform.position = playArea.spawnPositions[i + numberOfBlocks].transform.position;
                }
                else
                {
                    Instantiate(peterBlockPrefabs[i], playArea.spawnPositions[i].transform.position, peterBlockPrefabs[i].transform.rotation);
                }
            }
            else if (character == CharacterType.Benjamin)
            {
                if (iPhoneXDetected)
                {
                    block = Instantiate(benjaminBlockPrefabs[i], playArea.spawnPositions[i + numberOfBlocks].transform.position, benjaminBlockPrefabs[i].transform.rotation);
                    block.transform.localScale = Vector3.one * 0.8f;
                    block.transform.position = playArea.spawnPositions[i + numberOfBlocks].transform.position;
                }
                else
                {
                    Instantiate(benjaminBlockPrefabs[i], playArea.spawnPositions[i].transform.position, benjaminBlockPrefabs[i].transform.rotation);
                }
            }
            else if (character == CharacterType.Lily)
            {
                if (iPhoneXDetected)
                {
                    block = Instantiate(lilyBlockPrefabs[i], playArea.spawnPositions[i + numberOfBlocks].transform.position, lilyBlockPrefabs[i].transform.rotation);
                    block.transform.localScale = Vector3.one * 0.8f;
                    block.transform.position = playArea.spawnPositions[i + numberOfBlocks].transform.position;
                }
                else
                {
                    Instantiate(lilyBlockPrefabs[i], playArea.spawnPositions[i].transform.position, lilyBlockPrefabs[i].transform.rotation);
                }
            }
            
            // Waiting one frame per block spreads the spawning over numberOfBlocks frames. A
            // character type other than the three listed spawns nothing but still waits.
            yield return null;
        }
    }

    private IEnumerator DestroyBlocks() {
        //Destroy all blocks
        GameObject[] blocks = GameObject.FindGameObjectsWithTag("Block");

        foreach (GameObject obj in blocks) {
            Destroy(obj);
        }

        // Destroy takes effect after the current update, so waiting one frame lets the removal
        // finish before the wipe exits.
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

        // Results are recorded before the delayed destroy below. The closing SetPlayArea(false)
        // coroutine runs on this object, so its wipe and block clearing must finish within those
        // 3.5 seconds.
        SetResults();

        //Delete game
        Destroy(this.gameObject, 3.5f);

        //Reset play area
        StartCoroutine(SetPlayArea(false));
    }
}
