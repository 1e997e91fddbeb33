using UnityEngine;

/// <summary>
/// Holds a panel reference and adds no behaviour beyond the base class.
/// </summary>
public class Tutorial_MusicBox : BaseCharacterGameTutorial {

    public GameObject panel;

	// Use this for initialization
	void Start () {
	
	}

}
