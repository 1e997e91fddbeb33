/*
 * Serializable direction, enable and disable options whose signed values pair -1 with reverse and
 * 1 with forward.
 */
using UnityEngine;

namespace AnimationOrTween
{
	[System.Serializable]
	public enum Direction
	{
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}

	[System.Serializable]
	public enum EnableCondition
	{
		DoNothing = 0,
		EnableThenPlay = 1,
		IgnoreDisabledState = 2,
	}

	[System.Serializable]
	public enum DisableCondition
	{
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}
}
