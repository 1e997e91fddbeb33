/*
 * Tutorial character states and actions, numbered from Grumpy at 0 to StopTickling at 10.
 */
using UnityEngine;

public enum TutorialCharacterState
{	
	Grumpy = 0,
	Idle,
	Hungry,
	Gas,
	Tired,
	Sleeping,
	ExitTutorial,
	PlaySoundBite0Animation,
	PlaySoundBite1Animation,
	PlaySoundBite4Animation,
	StopTickling
}
