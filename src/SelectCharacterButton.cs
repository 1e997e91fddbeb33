/*
 * Button for picking a character. When enabled, a button for a character other than the current
 * one starts its attract animation with an argument of 0f or 1f. The value depends on the current
 * character. When clicked, it either loads its character and logs a per-character metrics event,
 * or returns to the character screen if that character is already loaded.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelectCharacterButton : MonoBehaviour
{
	public CharacterType characterType;
	public CharacterSelectAttract btnAttract;

	public void OnEnable()
	{
		if(GameModule.CurrentCharacterType != characterType)
		{
			// Pairing table. Peter current gives Benjamin 0f and the others 1f. Benjamin current
			// gives Peter 0f and the others 1f. Lily current gives Peter 0f and the others 1f. The
			// current character's own button gets no call.
			switch (GameModule.CurrentCharacterType) {
			case CharacterType.Peter:
				if(characterType == CharacterType.Benjamin)
				{
					btnAttract.DoAttractAnimation(0f);
				}else{
					btnAttract.DoAttractAnimation(1f);
				}
				break;
			case CharacterType.Benjamin:
				if(characterType == CharacterType.Peter)
				{
					btnAttract.DoAttractAnimation(0f);
				}else{
					btnAttract.DoAttractAnimation(1f);
				}
				break;
			case CharacterType.Lily:
				if(characterType == CharacterType.Peter)
				{
					btnAttract.DoAttractAnimation(0f);
				}else{
					btnAttract.DoAttractAnimation(1f);
				}
				break;
			}
		}
	}

	public void OnClick()
	{
		Dictionary<string, string> unlockData = new Dictionary<string, string>();
		// The key is built from the enum name, for example "LilyUnlocked", and the value is "True"
		// or "False" from the availability check.
		unlockData.Add(characterType.ToString() + "Unlocked", Player.Instance.IsCharacterAvailable(characterType).ToString());
		if(GameModule.CurrentCharacterType != characterType)
		{
			// The character is loaded before the metrics event is sent, and no event is sent for a
			// type the switch does not list.
			GameModule.Instance.LoadCharacter(characterType, false);
			switch (characterType) {
			case CharacterType.Peter:
				MetricsManager.Instance.TrackEvent(MetricsManager.TrackingEvent.ChangeCharacterPeter, unlockData);
				break;
			case CharacterType.Benjamin:
				MetricsManager.Instance.TrackEvent(MetricsManager.TrackingEvent.ChangeCharacterBenjamin, unlockData);
				break;
			case CharacterType.Lily:
				MetricsManager.Instance.TrackEvent(MetricsManager.TrackingEvent.ChangeCharacterLily, unlockData);
				break;
			}
		}else{
			ScreenManager.Instance.SetScreen(ScreenType.CharacterScreen);
		}
	}
}
