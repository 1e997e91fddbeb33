/*
 * Waits until the end of the frame in which it is enabled, then clamps the UI texture's width to
 * at most 1872.
 */
using UnityEngine;
using System.Collections;

public class ColouringWidthHandler : MonoBehaviour 
{
	private const int MaxWidth = 1872;

	public UITexture uiTexture; 

	void OnEnable()
	{
		StartCoroutine(FrameWait());
	}

	IEnumerator FrameWait()
	{
		yield return new WaitForEndOfFrame();

		if (uiTexture.width > MaxWidth)
		{
			uiTexture.width = MaxWidth;
		}
	}
}
