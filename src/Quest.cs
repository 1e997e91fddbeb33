/*
 * Holds one quest: the character asking, the wanted food item ID, and the amount still wanted.
 */
using System.Xml.Serialization;
using UnityEngine;


public class Quest
{
	public CharacterType character;
	public int foodID;
	public int count;

	public Quest( CharacterType character, int foodID, int count )
	{
		this.character = character;
		this.foodID = foodID;
		this.count = count;
	}
}
