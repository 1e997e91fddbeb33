/*
 * Shows an XP amount and punches the icon when the value changes to anything except zero. The
 * starting value of -1 makes the first call update the label.
 */
using UnityEngine;


/// <summary>
/// Adding this class to the counter 
/// </summary>
public class MiniGameXPCounter : MonoBehaviour
{
	public UILabel xpLabel;
	public GameObject xpIcon;
	private int _XP = -1;

	public void SetXP(int xp)
	{
        if (_XP != xp)
		{
			_XP = xp;
			xpLabel.text = _XP.ToString();
			OnXPChangedValue();
		}
	}

	private void OnXPChangedValue()
	{
		if (_XP != 0) 
		{
			iTween.PunchScale(xpIcon, new Vector3(1.15f, 1.15f, 1.15f), 0.5f);
		}
	}
}
