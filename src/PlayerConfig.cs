/*
 * Reads the player's starting gold, starting gems and three start-character flags from a CSV
 * config, writing them straight onto the Player singleton and rebuilding its list of starting
 * characters.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerConfig : ConfigMonoBehaviour
{

	public override ConfigFileType GetConfigFileType()
	{
		return ConfigFileType.PlayerInitConfig;
	}

	protected override void Awake()
	{
		base.Awake();
	}

	void Update()
	{
	
	}

	protected override void SetConfig(ConfigFile.CSVData data)
	{
		bool bPeter = false;
		bool bBenjamin = false;
		bool bLily = false;
		Player player = Player.Instance;
		// Every row writes the same fields, so with several rows the last row wins; with zero rows
		// gold and gems keep their old values and all three flags stay false.
		for (int row = 0; row < data.numRows; row++)
		{
			data.GetIntValue(0, row, out player.startGold);
			data.GetIntValue(1, row, out player.startGems);
			data.GetBoolValue(2, row, out bPeter);
			data.GetBoolValue(3, row, out bBenjamin);
			data.GetBoolValue(4, row, out bLily);
		}
		// A new list is made on each load, so a reload replaces the start characters instead of
		// appending to them.
		player.StartCharacters = new List<CharacterType>();
		if (bPeter)	player.StartCharacters.Add(CharacterType.Peter);
		if (bBenjamin)	player.StartCharacters.Add(CharacterType.Benjamin);
		if (bLily)	player.StartCharacters.Add(CharacterType.Lily);
	}
}
