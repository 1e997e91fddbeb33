/*
 * Binds an NGUI toggle to one debug-log category: SetDebugType shows the category's name and
 * current state, and OnToggle writes the toggle's value back to DebugLog.
 */
using UnityEngine;
using WelteTix;

public class DebugLogToggle : MonoBehaviour
{
	#region Members

	#endregion
	
	#region Unity
	// Use this for initialization
	void Start () 
    {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}
	#endregion
	
	#region Public
	public void SetDebugType( DebugType debugType )
	{
		this.debugType = debugType;

		var toggle = GetComponent<UIToggle>();
		// Reads the stored flag, so the checkbox starts out matching the state already in effect.
		toggle.value = WelteTix.DebugLog.GetEnabled( debugType );
		var uiLabel = GetComponentInChildren<UILabel>();
		uiLabel.text = "DebugLog: " + debugType.ToString();
	}
	
	public void OnToggle()
	{
		var toggle = GetComponent<UIToggle>();
		WelteTix.DebugLog.SetEnabled( debugType, toggle.value );
	}
	#endregion
	
	#region Properties
	private DebugType debugType;
	#endregion
}
