/*
 * Builds per-character tuning data from a CSV config table and persists each character's timers
 * and flags through the save system. Start registers for config reload messages and builds the
 * table from the current file; a reload rebuilds the dictionary but reuses the existing object for
 * each known character, so runtime and saved fields survive while tuning columns are overwritten.
 * Save and Load key every value by CharacterName plus a suffix, so both depend on the names read
 * from the table, and Load only fills characters already in the dictionary. ResetCharacterData and
 * InitDefault derive timestamps from epoch seconds and the Initial percentages.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using WelteTix;

public class CharacterDataManager : Singleton<CharacterDataManager>, SaveGameEntity
{
    public static CharacterDataManager Instance
    {
        get { return (CharacterDataManager)Singleton<CharacterDataManager>.mInstance; }
        set { Singleton<CharacterDataManager>.mInstance = value; }
    }

    /// <summary>
    /// Keyed by the type parsed from each row's name; SetupData replaces the whole dictionary, so
    /// callers should not hold on to it.
    /// </summary>
    private Dictionary<CharacterType, CharacterData> CharacterDataDict = new Dictionary<CharacterType, CharacterData>();

    void Start()
    {
        // Registered before the first build so a later announced replacement of the character
        // table is applied as well.
        MessageManager.RegisterListener(new Listener(MessageID.OnConfigFileLoaded, gameObject, "HandleOnLoadConfig"));
        ConfigFile configFile = ConfigFileManager.Instance.GetConfigFile(ConfigFileType.CharacterDataConfig);
        SetupData(configFile);
    }

    // A replaced (downloaded) table is taken as it is announced.
    void HandleOnLoadConfig(Message message)
    {
        if (message.intMessageValue == (int)ConfigFileType.CharacterDataConfig)
        {
            SetupData(message.Source.GetComponent<ConfigFile>());
        }
    }

    public void SetupData(ConfigFile file)
    {
        // Column layout: 0 is the name, 1 to 8 restore and tickle values, 9 to 12 initial
        // percentages, 13 the quest cool-off; every row is read in order.
        ConfigFile.CSVData csvData = file.CsvData;

        // Kept only to look up objects from the previous build; entries are removed as they are
        // claimed.
        Dictionary<CharacterType, CharacterData> previous = CharacterDataDict;
        CharacterDataDict = new Dictionary<CharacterType, CharacterData>();

        for (int i = 0; i < csvData.numRows; i++)
        {
            CharacterData cD = new CharacterData();
            csvData.GetStringValue(0, i, out cD.CharacterName);
			cD.TypeofCharacter = ParseCharacterType(cD.CharacterName);
			// A replaced table updates the data a character already holds, so its saved state stays.
			CharacterData held;
			// Removing the claimed entry means a second row with the same type cannot reuse that
			// object; it gets a fresh one and is then rejected as a duplicate below.
			bool known = previous.TryGetValue(cD.TypeofCharacter, out held) && previous.Remove(cD.TypeofCharacter);
			if (known)
			{
				cD = held;
			}
			
            csvData.GetIntValue(1, i, out cD.TimeToRestoreFood);
            csvData.GetIntValue(2, i, out cD.TimeToRestoreEnergy);
            csvData.GetIntValue(3, i, out cD.TimeToRestoreInteract);
            csvData.GetIntValue(4, i, out cD.TimeToRestoreCustom);
            csvData.GetIntValue(5, i, out cD.TimeToRestoreEnergyWhenSleeping);
            csvData.GetIntValue(6, i, out cD.TickleTimeToGiveReward);
            csvData.GetIntValue(7, i, out cD.TickleInteractionPointsReward);
            csvData.GetIntValue(8, i, out cD.TickleXPReward);
            
            csvData.GetIntValue(9, i, out cD.InitialFood);
            csvData.GetIntValue(10, i, out cD.InitialEnergy);
            csvData.GetIntValue(11, i, out cD.InitialInteract);
            csvData.GetIntValue(12, i, out cD.InitialCustom);
            
            csvData.GetIntValue(13, i, out cD.QuestCoolOffTime);

            // Only newly seen characters get a starting energy-full time of half the sleeping
            // restore time from now, for example a value of 7200 gives now plus 3600 seconds.
            if (!known)
            {
                cD.TimeEnergyFull = GameTimeManager.GetEpochTime() + cD.TimeToRestoreEnergyWhenSleeping / 2;

                cD.IsSleepingFromStart = false;
            }
            
			// The first row for a type wins; later rows with the same parsed type are only logged.
			if (!CharacterDataDict.ContainsKey(cD.TypeofCharacter))
            {
				CharacterDataDict.Add(cD.TypeofCharacter, cD);
            }
            else
            {
                Debug.Log("Duplicate character type " + cD.CharacterName + " in character data config file!");
            }
        }
    }

    /// <summary>
    /// Case-insensitive substring match where later checks override earlier ones, defaulting to
    /// Peter: "Lily" gives Lily, "benjamin_lily" gives Lily, and a name matching nothing gives
    /// Peter. A null string throws.
    /// </summary>
    public static CharacterType ParseCharacterType(string characterString)
    {
        CharacterType characterType = CharacterType.Peter;
        if (characterString.ToLower().Contains("benjamin"))
        {
            characterType = CharacterType.Benjamin;
        }
        if (characterString.ToLower().Contains("lily"))
        {
            characterType = CharacterType.Lily;
        }
        if (characterString.ToLower().Contains("anycharacter"))
        {
            characterType = CharacterType.AnyCharacter;
        }

        return characterType;
    }

    /// <summary>
    /// Case-insensitive substring test, so "Yes", "TRUE" and "yesterday" all give true; anything
    /// else, including an empty string, gives false.
    /// </summary>
    public static bool ParseBool(string booleanString)
    {
        string lowerCase = booleanString.ToLower();
        if (lowerCase.Contains("yes") || lowerCase.Contains("true"))
        {
            return true; // Assume is Yes
        }
        else
        {
            return false; // Assume is No
        }
    }

    void Update()
    {
    }

    public void PreSave() { }

    /// <summary>
    /// TimeCustomFull is written under the "_TimeCustomEmpty" key, the key Load reads it back from,
    /// so the suffix lists here and in Load must change together.
    /// </summary>
    public void Save(Serialiser serialiser)
    {
		
        foreach (KeyValuePair<CharacterType, CharacterData> pair in CharacterDataDict)
        {
            serialiser.SetInt(pair.Value.CharacterName + "_TimeFoodEmpty", pair.Value.TimeFoodEmpty);
            serialiser.SetInt(pair.Value.CharacterName + "_TimeEnergyEmpty", pair.Value.TimeEnergyEmpty);
            serialiser.SetInt(pair.Value.CharacterName + "_TimeInteractEmpty", pair.Value.TimeInteractEmpty);
            serialiser.SetInt(pair.Value.CharacterName + "_TimeCustomEmpty", pair.Value.TimeCustomFull);
            serialiser.SetInt(pair.Value.CharacterName + "_TimeEnergyFull", pair.Value.TimeEnergyFull);
            // The live IsSleeping value is saved, but Load restores it into IsSleepingFromStart
            // rather than IsSleeping.
            serialiser.SetBool(pair.Value.CharacterName + "_IsSleeping", pair.Value.IsSleeping);
            serialiser.SetBool(pair.Value.CharacterName + "_IsTutorialCompleted", pair.Value.TutorialCompleted);
            serialiser.SetInt(pair.Value.CharacterName + "_LastTimeCharacterSelected", pair.Value.LastTimeCharacterSelected);
        }
    }

    /// <summary>
    /// Each timer becomes now plus the share of its full restore time given by the Initial
    /// percentage: with TimeToRestoreFood 3600 and InitialFood 50 the int product 180000 divided by
    /// 100 gives now plus 1800 seconds. An unknown character acts on the throwaway object
    /// GetCharacterData returns.
    /// </summary>
    public void ResetCharacterData(CharacterType character)
    {
        CharacterData data = GetCharacterData(character);
        data.TimeFoodEmpty = GameTimeManager.GetEpochTime() + Mathf.RoundToInt(data.TimeToRestoreFood * data.InitialFood / 100f);
        data.TimeEnergyEmpty = GameTimeManager.GetEpochTime() + Mathf.RoundToInt(data.TimeToRestoreEnergy * data.InitialEnergy / 100f);
        data.TimeInteractEmpty = GameTimeManager.GetEpochTime() + Mathf.RoundToInt(data.TimeToRestoreInteract * data.InitialInteract / 100f);
        data.TimeCustomFull = GameTimeManager.GetEpochTime() + Mathf.RoundToInt(data.TimeToRestoreCustom * data.InitialCustom / 100f);
        data.LastTimeCharacterSelected = 0;
    }

    /// <summary>
    /// Used when there is no save: resets the timers of every loaded character and clears the
    /// start-asleep flag.
    /// </summary>
    public void InitDefault()
    {
        foreach (KeyValuePair<CharacterType, CharacterData> pair in CharacterDataDict)
        {
            ResetCharacterData(pair.Key);
            pair.Value.IsSleepingFromStart = false;
        }
    }

    /// <summary>
    /// Missing keys fall back to a full restore time from now for each empty timer, to now for
    /// energy-full, to false for the flags and to 0 for the last selection. Characters not in the
    /// dictionary are skipped, so the table must be built before Load runs.
    /// </summary>
    public void Load(Serialiser serialiser)
    {
        foreach (KeyValuePair<CharacterType, CharacterData> pair in CharacterDataDict)
        {
            int timeFoodEmpty;
            serialiser.GetInt(pair.Value.CharacterName + "_TimeFoodEmpty", out timeFoodEmpty, GameTimeManager.GetEpochTime() + pair.Value.TimeToRestoreFood);
            pair.Value.TimeFoodEmpty = timeFoodEmpty;

            int timeEnergyEmpty;
            serialiser.GetInt(pair.Value.CharacterName + "_TimeEnergyEmpty", out timeEnergyEmpty, GameTimeManager.GetEpochTime() + pair.Value.TimeToRestoreEnergy);
            pair.Value.TimeEnergyEmpty = timeEnergyEmpty;

            int timeInteractEmpty;
            serialiser.GetInt(pair.Value.CharacterName + "_TimeInteractEmpty", out timeInteractEmpty, GameTimeManager.GetEpochTime() + pair.Value.TimeToRestoreInteract);
            pair.Value.TimeInteractEmpty = timeInteractEmpty;

            int timeCustomEmpty;
            serialiser.GetInt(pair.Value.CharacterName + "_TimeCustomEmpty", out timeCustomEmpty, GameTimeManager.GetEpochTime() + pair.Value.TimeToRestoreCustom);
            pair.Value.TimeCustomFull = timeCustomEmpty;

            int timeEnergyFull;
            serialiser.GetInt(pair.Value.CharacterName + "_TimeEnergyFull", out timeEnergyFull, GameTimeManager.GetEpochTime());
            pair.Value.TimeEnergyFull = timeEnergyFull;

            bool isSleeping;
            serialiser.GetBool(pair.Value.CharacterName + "_IsSleeping", out isSleeping);
            pair.Value.IsSleepingFromStart = isSleeping;

            bool tutorialCompleted;
            serialiser.GetBool(pair.Value.CharacterName + "_IsTutorialCompleted", out tutorialCompleted);
            pair.Value.TutorialCompleted = tutorialCompleted;

            int lastTimeCharacterSelected = 0;
            serialiser.GetInt(pair.Value.CharacterName + "_LastTimeCharacterSelected", out lastTimeCharacterSelected, 0);
            pair.Value.LastTimeCharacterSelected = lastTimeCharacterSelected;
        }
    }

    public void PostLoad() { }

    /// <summary>
    /// Never returns null: an unknown type logs an error and yields a new default object that is
    /// not stored, so changes made to it are lost.
    /// </summary>
    public CharacterData GetCharacterData(CharacterType character)
    {
        CharacterData data = null;
        var found = CharacterDataDict.TryGetValue(character, out data);
        if (!found)
        {
            Debug.LogError(character.ToString() + " DATA NOT FOUND!!!! " + CharacterDataDict.Count);
            return new CharacterData();
        }
        return data;
    }

   /// <summary>
   /// The first call per character resets its timers and marks the tutorial done and the character
   /// awake; once TutorialCompleted is set, later calls change nothing.
   /// </summary>
   public void SetupDataForTutorialIfNeeded(CharacterType character)
    {
        CharacterData data = GetCharacterData(character);
        if(!data.TutorialCompleted)
        {
            ResetCharacterData(character);
            data.TutorialCompleted = true;
            data.IsSleepingFromStart = false; 
            data.IsSleeping = false;
        }
    }
    
    /// <summary>
    /// Returns a snapshot array, so a later table rebuild does not alter it.
    /// </summary>
    public CharacterType[] GetAllCharacterTypes()
    {
        return CharacterDataDict.Keys.ToArray();
    }

}
