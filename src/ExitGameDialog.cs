using UnityEngine;

public class ExitGameDialog : MessageBoxBase {
	
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Returning true for OK and Cancel lets the base close the dialog.
	/// </summary>
	public override bool OnOK() {
		Application.Quit ();
		return true;
	}
	
	public override bool OnCancel() {
		return true;
	}
}
