/*
 * Opens the set URL when clicked, and does nothing when it is null or empty.
 */
using UnityEngine;

public class OpenURLButton : MonoBehaviour {

	public string URL;
	
	void OnClick()
	{
		if (!string.IsNullOrEmpty(URL))		
			Application.OpenURL(URL);
	}
}
