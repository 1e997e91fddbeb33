/*
 * Kinds of tutorial step, numbered from ChangeScreen at 0 to ForceAddItem at 13.
 */
using UnityEngine;

public enum TutorialStepType
{
	ChangeScreen,
	DisplayUI,
	SetCharacterState,
	HideText,
	DisplayText,
	DisplayTextTick,
	DisplayGuideOverlay,
	WaitForPlayerToCompleteAction,
	WaitForTime,
	AddItem,
	LevelUp,
	PlayMusic,
	DisplayUIComplete,
	ForceAddItem
}
