/*
 * Shows the rate-app modal at most once per player. After a save finishes loading, it checks that
 * the popup has not been shown and that play time exceeds playTimeLimit. A coroutine then waits
 * for the loading-screen message, activates the modal and records the flag. Both listeners are
 * removed on destroy.
 */
using UnityEngine;
using System.Collections;

public class RateUsManager : MonoBehaviour 
{
	public GameObject modalRateAppObj;
	/// <summary>
	/// Compared with GetCurrentPlayTime using strictly greater than, so a play time equal to the
	/// limit does not qualify.
	/// </summary>
	public int playTimeLimit = 1800;

	private Listener loadSaveFinish;
	private Listener loadingScreenComplete;
	private bool isLoadingComplete;

	void Start()
	{
		isLoadingComplete = false;
		loadSaveFinish = new Listener(MessageID.OnFinishLoadSaveGame, this.gameObject, "LoadSaveComplete");
		MessageManager.RegisterListener( loadSaveFinish );
		loadingScreenComplete = new Listener(MessageID.OnLoadingScreenComplete, this.gameObject, "LoadingScreenComplete");
		MessageManager.RegisterListener( loadingScreenComplete );
	}

	void LoadSaveComplete()
	{
		if (!Player.Instance.GetHasShownRateUsPopUp())
		{
			if (Player.Instance.GetCurrentPlayTime() > playTimeLimit)
			{
				StartCoroutine(WaitForLoadingComplete());
			}
		}
		else
		{
			Debug.Log("Rate Us pop up has been shown, not showing again");
		}
	}

	void LoadingScreenComplete()
	{
		isLoadingComplete = true;
	}

	IEnumerator WaitForLoadingComplete()
	{
		// Polls once per frame until LoadingScreenComplete sets the flag.
		while (!isLoadingComplete)
		{
			yield return null;
		}

		modalRateAppObj.SetActive(true);
		Player.Instance.SetHasShownRateUsPopUp(true);
	}
	
	void OnDestroy()
	{
		MessageManager.UnregisterListener(loadSaveFinish);
		MessageManager.UnregisterListener(loadingScreenComplete);
	}


}
