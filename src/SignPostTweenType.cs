/*
 * Sign post tween kinds: six scale tweens and one alpha tween.
 */
using UnityEngine;

public enum SignPostTweenType
{
	defaultTweenScale,
	gaugeTweenScale,
	dailyChallangeTweenScale,
	bookTweenScale,
	chestTweenScale,
	gaugeGlowTweenAlpha,
	vendorScreenTweenScale
}
