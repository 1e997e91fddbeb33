/*
 * Shows the hungry or tired tutorial text that matches the current character. Each character type
 * has its own pair of localization keys, and tutorialType picks which key of the pair to use. The
 * text is refreshed on start, on enable and on every character-switch message.
 */
using UnityEngine;

public class HungryTiredTutorialLocalization : MonoBehaviour {

	public enum TutType{
		HUNGRY,
		TIRED
	}

	[Header("Type")]
	public TutType tutorialType;

	[Header("Hungry Keys")]
	public string shrekHungry;
	public string donkeyHungry;
	public string pussHungry;
	
	[Header("Tired Keys")]
	public string shrekTired;
	public string donkeyTired;
	public string pussTired;

	// Use this for initialization
	void Start () {
		// The listener calls UpdateText by name on this object whenever a character switch is
		// broadcast.
		MessageManager.RegisterListener(new Listener (MessageID.OnCharacterSwitch, this.gameObject, "UpdateText"));
		UpdateText();
	}

	void OnDestroy()
	{
		// Removes every listener registered for this object, so no message reaches it after it is
		// destroyed.
		MessageManager.UnregisterListeners(this.gameObject);
	}

	void OnEnable()
	{
		// Re-reads the current character each time the object is shown.
		UpdateText();
	}

	/// <summary>
	/// A UILabel must sit on the same object. Character types other than the three handled here
	/// leave the text unchanged.
	/// </summary>
	void UpdateText()
	{
		switch(GameModule.CurrentCharacterType){
		case CharacterType.Peter:
			if(tutorialType == TutType.HUNGRY)
				this.GetComponent<UILabel>().text = Localization.Get(shrekHungry);
			if(tutorialType == TutType.TIRED)
				this.GetComponent<UILabel>().text = Localization.Get(shrekTired);
			break;
		case CharacterType.Benjamin:
			if(tutorialType == TutType.HUNGRY)
				this.GetComponent<UILabel>().text = Localization.Get(donkeyHungry);
			if(tutorialType == TutType.TIRED)
				this.GetComponent<UILabel>().text = Localization.Get(donkeyTired);
			break;
		case CharacterType.Lily:
			if(tutorialType == TutType.HUNGRY)
				this.GetComponent<UILabel>().text = Localization.Get(pussHungry);
			if(tutorialType == TutType.TIRED)
				this.GetComponent<UILabel>().text = Localization.Get(pussTired);
			break;
		}

	}
}
