/*
 * Shows a gold amount and punches the icon when the value changes to anything except zero. The
 * starting value of -1 makes the first call update the label.
 */
using UnityEngine;


/// <summary>
/// Adding this class to the counter 
/// </summary>
public class MiniGameGoldCounter : MonoBehaviour
{
	public UILabel goldLabel;
	public GameObject goldIcon;
	private int _gold = -1;

	public void SetGold(int gold)
	{
        if (_gold != gold)
		{
			_gold = gold;
			goldLabel.text = _gold.ToString();
			OnGoldChangedValue();
		}
	}

	private void OnGoldChangedValue()
	{
		if (_gold != 0) 
		{
			iTween.PunchScale(goldIcon, new Vector3(1.15f, 1.15f, 1.15f), 0.5f);
		}
	}

}
