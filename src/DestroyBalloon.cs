using UnityEngine;

public class DestroyBalloon : MonoBehaviour {

    private CharacterGameUI_Activity_Balloons gameUI;
    private CharacterGame_Activity_Balloons game;
    private AudioSource audioSource;
    public AudioClip[] popSFX;
    
	void Start () {
		audioSource = GetComponent<AudioSource>();
	}

    /// <summary>
    /// Looks up the balloon game and its UI each time this object is enabled, so the trigger
    /// handler uses whichever instances exist at that moment.
    /// </summary>
    void OnEnable()
    {
        gameUI = FindObjectOfType<CharacterGameUI_Activity_Balloons>();
        game = FindObjectOfType<CharacterGame_Activity_Balloons>();
    }
	
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Balloon")
        {
            gameUI.cancelTimer = true;
            game.numberOfBalloonsRemaining--;
            // Integer Random.Range excludes its upper bound, so with three clips the index is 0, 1
            // or 2.
            audioSource.PlayOneShot(popSFX[Random.Range(0, popSFX.Length)]);
            Destroy(other.gameObject);

            // Each popped balloon also broadcasts a negative character animation event to
            // listeners.
            Message _message = new Message(this.gameObject, MessageID.AnimEvent, Character.AnimEvent.CHARACTER_GAME_NEGATIVE.ToString());
            MessageManager.SendToListeners(_message);
        }
    }
}
