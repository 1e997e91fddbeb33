/*
 * Sets runtime options at Awake, starts in-app billing and an internet check, and routes save
 * requests to SaveGameUtility. A soft save runs whenever the app pauses. On quit,
 * OnApplicationQuit cancels the quit, sets quitOnSaveFinished and starts a hard save; the
 * SaveComplete message from SaveGameUtility then reaches OnSaveComplete, which calls
 * Application.Quit. That second quit passes through OnApplicationQuit again but returns at once
 * because the flag is already set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using Unibill;

public class SystemModule : Singleton<SystemModule> {
	
	/* SUB MODULE */
	public SaveGameUtility _SaveGameUtility;

	public static bool IsApplicationQuitting { get; private set; }
	
	new public static SystemModule Instance
	{
		get { return mInstance as SystemModule; }
		set { mInstance = value; }
	}

	/// <summary>
	/// Logs the outcome, then broadcasts OnUniBillerReadyCallback for every state, including a
	/// critical error.
	/// </summary>
	public void OnBillerReady(UnibillState state) {
		switch (state) {
		case UnibillState.SUCCESS:
			WelteTix.DebugLog.Info("GameModule: Unibiller started successfully", WelteTix.DebugType.System);
			break;
		case UnibillState.SUCCESS_WITH_ERRORS:
			WelteTix.DebugLog.Warning("GameModule: Unibiller init'd successfully but with errors", WelteTix.DebugType.System);
			break;
		case UnibillState.CRITICAL_ERROR:
			WelteTix.DebugLog.Error("GameModule: Unibiller couldn't be started", WelteTix.DebugType.System);
			break;
		}

		MessageManager.SendToListeners(new Message(gameObject, MessageID.OnUniBillerReadyCallback));
	}

	public bool InAppPurchasesAvailable
	{
		get
		{
			return true;
		}
	}

	/* SUB MODULE */
	private bool isJailBrokenDevice;
	void Awake()
    {
		WelteTix.DebugLog.Info("Bundle version: " + CurrentBundleVersion.version, WelteTix.DebugType.System);


		SceneManager.sceneLoaded += OnSceneWasLoaded;
		
		// The game stops updating while the app is not focused.
		Application.runInBackground = false;

		// Starts a coroutine with a 5 second limit; its result arrives later as a message, not by
		// the time Awake returns.
		OnCheckInternetConnection();

		Application.targetFrameRate = 30;

		// This property always returns true, so billing is always initialised here.
		if (InAppPurchasesAvailable)
		{
			Unibiller.onBillerReady += OnBillerReady;
            Unibiller.Initialise();
		}
		SetDeviceLevelGraphicsQuality();

        isJailBrokenDevice = SystemUtility.GetIsJailbroken();
    }

	void OnDestroy()
	{
		// Unsubscribes so the static sceneLoaded event does not call back into a destroyed object.
		SceneManager.sceneLoaded -= OnSceneWasLoaded;
	}

	public bool IsJailBrokenDevice
	{
		get
		{
			return isJailBrokenDevice;
		}
	}

	[SerializeField]
	public TextAsset debugDevices;

	public bool IsDebugDevice
	{
		get
		{
			return false;
		}
	}

	public FacebookUtility     facebookUtility;
	public void FacebookLogin()
	{
		facebookUtility.FacebookLogin();
	}

	public void FacebookLogout()
	{
		facebookUtility.FacebookLogout();
	}

	public LoginUtility     loginUtility;

	public string facebookAppPageURL = string.Empty;
	public string DevelopmentDownloadURL = "http://gametest.example/";
	public string ReleaseDownloadURL = "http://game.example/";

	public string AppURL = "https://www.facebook.com/ExampleGamePage";
	
	// Use this for initialization
	void Start () {
		MessageManager.RegisterListener(new Listener(MessageID.SoftSave, gameObject, "PerformSoftSave"));
		MessageManager.RegisterListener(new Listener(MessageID.HardSave, gameObject, "PerformHardSave"));
		MessageManager.RegisterListener(new Listener(MessageID.SaveComplete, gameObject, "OnSaveComplete"));
	}

	void OnSceneWasLoaded(Scene scene, LoadSceneMode mode)
	{
		// Each new scene brings its own cameras, so the render path is applied again.
		SetDeviceLevelGraphicsQuality();
	}

	void SetDeviceLevelGraphicsQuality()
	{
		// Forward is the only path chosen here, whatever the device.
		RenderingPath deviceRenderPath = RenderingPath.Forward;

		WelteTix.DebugLog.Warning("TODO: Android: Add logic to set device quality level", WelteTix.DebugType.System);

		WelteTix.DebugLog.Info("Setting render path: " + deviceRenderPath, WelteTix.DebugType.System);
		
		SetCameraRenderPath(deviceRenderPath);
	}

	void SetCameraRenderPath(RenderingPath renderPath)
	{
		Camera[] cameras = Camera.allCameras;
		
		foreach (Camera camera in cameras)
		{
			// Orthographic cameras keep their own render path; Camera.allCameras lists only
			// enabled cameras, so disabled ones are not updated either.
			if (camera.orthographic == false)
			{
				camera.renderingPath = renderPath;
			}
		}
	}

	// Update is called once per frame
	void Update () {

		
		
	}

	public void OnHide(bool isGameShown) {
		Debug.Log("OnHideUnity");
		// A timeScale of 0 freezes time-scaled movement and WaitForSeconds coroutines until the
		// game is shown again.
		if (!isGameShown) {
			// pause the game - we will need to hide
			Time.timeScale = 0;
		} else {
			// start the game back up - we're getting focus again
			Time.timeScale = 1;
		}
	}

	public void PerformSoftSave()
	{
		// Soft and hard saves both go through the same SaveGameUtility path; the bool does not
		// alter what is written.
		StartCoroutine(_SaveGameUtility.Save(false));
	}

	public void PerformHardSave()
	{
		StartCoroutine(_SaveGameUtility.Save(true));
	}

	public void LoadGame()
	{
		_SaveGameUtility.Load();
	}
	
	bool quitOnSaveFinished = false;

	void OnSaveComplete()
	{
		if (quitOnSaveFinished)
		{
			Application.Quit();
		}
	}

	void OnApplicationPause(bool pauseStatus)
	{
		WelteTix.DebugLog.Info("OnApplicationPause: " + pauseStatus, WelteTix.DebugType.System);

		if (pauseStatus)
		{
			PerformSoftSave();
		}
	}
	
	void OnApplicationQuit()
	{
		if (quitOnSaveFinished)
		{
			return;
		}

		WelteTix.DebugLog.Info("App closing down...", WelteTix.DebugType.System);

		// Cancels this first quit so the hard save can finish; OnSaveComplete quits again
		// afterwards.
		Application.CancelQuit();
		
		quitOnSaveFinished = true;
		
		IsApplicationQuitting = true;

		PerformHardSave();
	}
	
	public string FacebookAppPageURL
	{
		get
		{
			return facebookAppPageURL;
		}
	}
	
	public string GameDownloadURL
	{
		get
		{
			return ReleaseDownloadURL;
		}
	}

	public void OnCheckInternetConnection()
	{
		StartCoroutine(CheckInternetConnection(5f));
	}

	IEnumerator CheckInternetConnection(float timeOut = Mathf.Infinity)
	{
		// Example: called with 5 at Time.time 12, this polls every 0.25 s until the net is
		// verified or time 17 has passed. Because the test runs after each wait, the deadline can
		// be overrun by up to one interval.
		float timeOutTime = Time.time + timeOut;
		while (InternetReachabilityVerifier.Instance.status != InternetReachabilityVerifier.Status.NetVerified &&
		       Time.time < timeOutTime)
		{
			yield return new WaitForSeconds(0.25f);
		}

		// Rechecked after the loop, so a verification that lands on the final poll still counts as
		// success.
		if (InternetReachabilityVerifier.Instance.status != InternetReachabilityVerifier.Status.NetVerified)
		{
			MessageManager.SendToListeners(new Message(this.gameObject, MessageID.OnTestInternetConnectivityFailure));
		}else
		{
			MessageManager.SendToListeners(new Message(this.gameObject, MessageID.OnTestInternetConnectivitySuccess));
		}
	}
}
