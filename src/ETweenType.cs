/*
 * Tween kinds, numbered from None at 0 to Shake at 3.
 */
using UnityEngine;

public enum ETweenType
{
	None,	// 0
	Rotation,	// 1
	Scale,	// 2
	Shake,
}
