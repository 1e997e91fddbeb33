/*
 * Holds inspector-filled lists of mini-games and mini-game events, with no logic of its own.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterGameDatabase : MonoBehaviour {

	public List<BaseCharacterGame> gameList = new List<BaseCharacterGame>();
    public List<MiniGameBaseEvent> eventList = new List<MiniGameBaseEvent>();

}
