/*
 * Holds per-character timing and reward values, storing food, energy and custom levels as future
 * epoch timestamps so that they change with time and need no per-frame updates. Food drains, as
 * (TimeFoodEmpty − now) / TimeToRestoreFood, while custom fills, as 1 − (TimeCustomFull − now) /
 * TimeToRestoreCustom, and each setter inverts its formula. During a tutorial the food and custom
 * getters return the last value set, and characters the player doesn't have read as full. Changing
 * sleep state re-bases the energy timestamps between the awake and sleeping rates.
 */
using System.Linq;
using UnityEngine;

public class CharacterData
{
	/// <summary>
	/// 216*100 = 21600, in the same units as GameTimeManager.GetEpochTime, for a level to run
	/// across its full 0..1 range.
	/// </summary>
	public int TimeToRestoreFood = 216*100;
	public int TimeToRestoreInteract = 216*100;
	public int TimeToRestoreEnergy = 216*100;
	public int TimeToRestoreCustom = 216*100;
	public int TimeToRestoreEnergyWhenSleeping = 600;
	
	
	public CharacterType TypeofCharacter;
	public string CharacterName = "";
	public int TimeFoodEmpty = 0;
	public int TimeInteractEmpty = 0;
	public int TimeEnergyEmpty = 0;
	public int TimeEnergyFull = 0;
	public int TimeCustomFull = 0;
	public int LastTimeCharacterSelected = 0;
	public int QuestCoolOffTime = 0;
	private bool _IsSleeping = false;
	
	public float Interact
	{
		get
		{
			return 1f;
		}
		set
		{
		}
	}
		
	private float _tutorialFoodValue = 0f;
	/// <summary>
	/// Example: setting 0.75 gives TimeFoodEmpty = now + round(0.75 × 21600) = now + 16200, which
	/// reads back as 16200 / 21600 = 0.75 and then falls as time passes.
	/// </summary>
	public float Food
	{
		get
		{
			if(TutorialManager.Instance != null && TutorialManager.Instance.IsPlayingTutorial)
				return _tutorialFoodValue;
		
			// The clamp makes an empty time already in the past read as 0, not as a negative
			// value.
			if(Player.Instance.IsCharacterAvailable(TypeofCharacter))
				return Mathf.Clamp01((float)(TimeFoodEmpty-GameTimeManager.GetEpochTime()) / TimeToRestoreFood);
			else
				return 1.0f;
			
		}
		set
		{
			// The tutorial copy is written on every set, so the value is already in place when a
			// tutorial starts.
			_tutorialFoodValue = value;
								
			int anyDAY = GameTimeManager.GetEpochTime();
			TimeFoodEmpty = anyDAY + Mathf.RoundToInt(value * TimeToRestoreFood);
		}
	}
	
	private float _tutorialEnergyValue = 0f;
	public float Energy
	{
		get
		{
			return 1f;
		}
		set
		{
			_tutorialEnergyValue = value;
			_tutorialEnergyValue = 1;
			
			int anyDAY = GameTimeManager.GetEpochTime();
			
			TimeEnergyEmpty = anyDAY + Mathf.RoundToInt(_tutorialEnergyValue * TimeToRestoreEnergy);
			TimeEnergyFull  = anyDAY + Mathf.RoundToInt(TimeToRestoreEnergyWhenSleeping * (1-_tutorialEnergyValue));
					
		}
	}
	
	private float _tutorialCustomValue = 0f;
	/// <summary>
	/// Example: setting 0.25 gives TimeCustomFull = now + round(0.75 × 21600) = now + 16200, which
	/// reads back as 1 − 16200 / 21600 = 0.25 and then rises.
	/// </summary>
	public float Custom
	{
		get
		{
			if(TutorialManager.Instance != null && TutorialManager.Instance.IsPlayingTutorial)
				return _tutorialCustomValue;
			
			if(Player.Instance.IsCharacterAvailable(TypeofCharacter))
				return Mathf.Clamp01(1-(((float)(TimeCustomFull-GameTimeManager.GetEpochTime()))/ TimeToRestoreCustom));
			else
				return 1.0f;
			
		}
		set
		{
			_tutorialCustomValue = value;
								
			int anyDAY = GameTimeManager.GetEpochTime();
			TimeCustomFull = anyDAY + Mathf.RoundToInt((1 - value) * TimeToRestoreCustom);
		}
	}
	
	
	public bool IsSleeping
	{
		get
		{
			return _IsSleeping;
		}
		set
		{
			//Need to make sure that the sleep timer is at the correct time when switching from sleeping 
			//to awake and back.
			if(_IsSleeping != value)
			{
				// Both fractions are computed from the old timestamps before either is
				// overwritten; updating one first would corrupt the other.
				float normalEnergy = Mathf.Clamp01((float)(TimeEnergyEmpty-GameTimeManager.GetEpochTime())/ TimeToRestoreEnergy);
				float sleepEnergy = Mathf.Clamp01(1-(((float)(TimeEnergyFull-GameTimeManager.GetEpochTime()))/ TimeToRestoreEnergyWhenSleeping));
				
				// Each timeline restarts from the other one's level. Falling asleep at normal
				// energy 0.5 gives TimeEnergyFull = now + round(600 × 0.5) = now + 300.
				TimeEnergyFull = GameTimeManager.GetEpochTime() + Mathf.RoundToInt(TimeToRestoreEnergyWhenSleeping * (1-normalEnergy));
				TimeEnergyEmpty = GameTimeManager.GetEpochTime() + Mathf.RoundToInt(TimeToRestoreEnergy*sleepEnergy);
			}
			
			_IsSleeping = value;
		}
	}
	
	/// <summary>
	/// Sets the flag without re-basing the energy timestamps, for loading a state that is already
	/// stored.
	/// </summary>
	public bool IsSleepingFromStart
	{
		set
		{
			_IsSleeping = value;
		}
	}

	//Related to rewards
	public int TickleTimeToGiveReward = 2;	

	public int TickleInteractionPointsReward = 2;
	public int TickleXPReward = 1;
	
	public int PokeHeadInteractionReward = 1;
	public int PokeHeadXpReward = 1;	
	public int PokeEarsInteractionReward = 1;
	public int PokeEarsXpReward = 1;	
	public int PokeMouthInteractionReward = 1;
	public int PokeMouthXpReward = 1;	
	public int PokeUpperTorsoInteractionReward = 1;
	public int PokeUpperTorsoXpReward = 1;	
	public int PokeLowerTorsoInteractionReward = 1;
	public int PokeLowerTorsoXpReward = 1;	
	public int PokeLeftShoulderInteractionReward = 1;
	public int PokeLeftShoulderXpReward = 1;	
	public int PokeLeftHandInteractionReward = 1;
	public int PokeLeftHandXpReward = 1;	
	public int PokeRightShoulderInteractionReward = 1;
	public int PokeRightShoulderXpReward = 1;	
	public int PokeRightHandInteractionReward = 1;
	public int PokeRightHandXpReward = 1;	
	public int PokeLeftKneeInteractionReward = 1;
	public int PokeLeftKneeXpReward = 1;	
	public int PokeLeftFootInteractionReward = 1;
	public int PokeLeftFootXpReward = 1;	
	public int PokeRightKneeInteractionReward = 1;
	public int PokeRightKneeXpReward = 1;	
	public int PokeRightFootInteractionReward = 1;
	public int PokeRightFootXpReward = 1;	
	public int PokeAsleepInteractionReward = 1;
	public int PokeAsleepXpReward = 1;
	
	public int InitialFood = 1;
	public int InitialEnergy = 1;
	public int InitialInteract = 1;
	public int InitialCustom = 1;
	
	public bool TutorialCompleted = false;
	public int MaxEnergyForPotion = 1;
	public int MaxFoodForPotion = 1;
	
	public int PokeWarningXpReward = 1;
	public int PokeWarningInteractionReward = 1;
	public int PokesToWarn = 1;

}
