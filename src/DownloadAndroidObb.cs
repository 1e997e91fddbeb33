/*
 * Android boot step that first secures write-external-storage permission and then makes sure the
 * main expansion (OBB) file is present before moving on. StartDownload runs a frame-by-frame loop
 * over permissionRequestState, which the permission and alert handlers and OnApplicationPause also
 * change, alternating between an explanation alert and the system request. Once permission is
 * granted, it finds the expansion path, starts a fetch if the main file is missing, and hands off
 * to loadLevel. loadLevel polls until the file exists, opens it through WWW, and loads nextScene
 * on success.
 */
using System.Collections;
using UnityEngine;
using WelteTix;
using Prime31;
using UnityEngine.SceneManagement;

public class DownloadAndroidObb : MonoBehaviour {
	#region Class defaults

	// Use this for initialization
	void Start () {
		StartCoroutine (StartDownload ());
	}
	#endregion

	private string expPath;
	/// <summary>
	/// The scene that loadLevel loads after the expansion file opens without error.
	/// </summary>
	private string nextScene = "Start";
	private string logtxt;
	private bool downloadStarted = false;
	/// <summary>
	/// Counts system permission requests; ShouldGoToAppSettings only looks at the rationale after
	/// at least one request.
	/// </summary>
	private int numRequests = 0;

	int Theme_Material_Light_Dialog_Alert = 16974394;

	void log(string t) {
		logtxt += t + "\n";
		Debug.Log ("MYLOG " + t);
	}

	private PermissionRequestState permissionRequestState;
	/// <summary>
	/// The default value 0 is ShowPermissionRequestMessage, so without permission the loop's first
	/// pass shows the explanation alert.
	/// </summary>
	private enum PermissionRequestState: int {
		ShowPermissionRequestMessage = 0,
		ShowPermissionRequest,
		WaitResponse,
		PermissionGranted
	}

	/// <summary>
	/// A refusal sends the loop back to the explanation alert; a grant ends the loop.
	/// </summary>
	private void onPermissionRequestResponse(bool response) {
		Debug.Log ("onPermissionRequestResponse: " + response); 
		if (!response) {
			permissionRequestState = PermissionRequestState.ShowPermissionRequestMessage;
        }
		else {
			permissionRequestState = PermissionRequestState.PermissionGranted;
		}
	}

	/// <summary>
	/// Every way out of the alert (button, cancel or dismiss) moves on to the actual request.
	/// </summary>
	private void onAlertButtonClickedEvent(string str) {
		Debug.Log("onAlertButtonClickedEvent"); 
		permissionRequestState = PermissionRequestState.ShowPermissionRequest;
	}
	private void onAlertCancelledEvent() {
		Debug.Log("onAlertCancelledEvent");
		permissionRequestState = PermissionRequestState.ShowPermissionRequest;
	}

	private void onAlertDialogDismissed() {
		Debug.Log("onAlertCancelledEvent");
		permissionRequestState = PermissionRequestState.ShowPermissionRequest;
	}

	// Request the write external storage permission
	void ShowPermissionMessage() {
		Debug.Log ("ShowPermissionMessage");
		EtceteraAndroid.setAlertDialogTheme(Theme_Material_Light_Dialog_Alert);
		// The title and second button are empty; the single button says to go to app settings once
		// the user has refused with "never ask again", and OK otherwise.
		EtceteraAndroid.showAlert (string.Empty, GetPermissionReasonString(), ShouldGoToAppSettings()? GetGotoAppSettingsString(): GetOKString(), string.Empty);
		permissionRequestState = PermissionRequestState.WaitResponse;
	}

	private string GetPermissionReasonString()
	{
		switch (Application.systemLanguage) {
		case SystemLanguage.Spanish: return "Peter Rabbit necesita acceder a los archivos del juego. Acepta el acceso para poder continuar.";
		case SystemLanguage.German: return "Peter Hase muss auf Spieldateien zugreifen, um ordnungsgemäß zu laufen. Zum Fortfahren bitte zustimmen.";
		case SystemLanguage.French: return "Pierre Lapin - FRENCH NEEDED";
		case SystemLanguage.Italian: return "Peter Coniglio - ITALIAN NEEDED";
		case SystemLanguage.English:
		default: return "Peter Rabbit needs access to game files to run. Please grant permission to proceed.";
		}
	}

	private string GetOKString()
	{
		switch (Application.systemLanguage) {
		case SystemLanguage.Spanish: return "Vale";
		case SystemLanguage.German: return "OK";
		case SystemLanguage.French: return "FRENCH NEEDED";
		case SystemLanguage.Italian: return "ITALIAN NEEDED";
		case SystemLanguage.English:
		default: return "OK";
		}
	}

	private string GetGotoAppSettingsString()
	{
		switch (Application.systemLanguage) {
		case SystemLanguage.Spanish: return "Ir a los ajustes de la aplicación";
		case SystemLanguage.German: return "Zu den App-Einstellungen";
		case SystemLanguage.French: return "FRENCH NEEDED";
		case SystemLanguage.Italian: return "ITALIAN NEEDED";
		case SystemLanguage.English:
		default: return "Go to App Settings";
		}
	}

	// Returns true if User has denied permission with 'Never ask again'
	private bool ShouldGoToAppSettings() {
		// The rationale is false both before the first request and after a permanent refusal, so
		// the request count tells the two apart: false after one or more requests means further
		// prompts are blocked.
		return numRequests > 0 && !NoodlePermissionGranter.ShouldShowRequestPermissionRationale(NoodlePermissionGranter.NoodleAndroidPermission.WRITE_EXTERNAL_STORAGE);
	}
    
	void RequestPermission() {
		Debug.Log ("Request permission");
		// After a permanent refusal the system prompt no longer appears, so the settings page
		// opens instead, and OnApplicationPause picks up the result when the app resumes.
		if (ShouldGoToAppSettings ()) {
			NoodlePermissionGranter.OpenAppSettings ();
			permissionRequestState = PermissionRequestState.WaitResponse;
		} else {
			NoodlePermissionGranter.GrantPermission (NoodlePermissionGranter.NoodleAndroidPermission.WRITE_EXTERNAL_STORAGE);
			numRequests++;
			permissionRequestState = PermissionRequestState.WaitResponse;
		}
	}

	void OnApplicationPause(bool pause) {
		Debug.Log ("OnApplicationPause: " + pause.ToString());
		// On resume the permission is checked again, which covers changes made in app settings
		// while the app was in the background.
		if (!pause) {
			if (NoodlePermissionGranter.CheckPermission (NoodlePermissionGranter.NoodleAndroidPermission.WRITE_EXTERNAL_STORAGE)) {
				permissionRequestState = PermissionRequestState.PermissionGranted;
			} else {
				permissionRequestState = PermissionRequestState.ShowPermissionRequestMessage;
			}
		}
	}

	IEnumerator StartDownload () {
		// The handlers are attached before the first check, so a response to any request made by
		// the loop below reaches them.
		NoodlePermissionGranter.PermissionRequestCallback += onPermissionRequestResponse;
		NoodlePermissionGranter.AlertDialogDismissed += onAlertDialogDismissed;
		EtceteraAndroidManager.alertCancelledEvent += onAlertCancelledEvent;
		EtceteraAndroidManager.alertButtonClickedEvent += onAlertButtonClickedEvent;
        
		if (NoodlePermissionGranter.CheckPermission (NoodlePermissionGranter.NoodleAndroidPermission.WRITE_EXTERNAL_STORAGE)) {
			permissionRequestState = PermissionRequestState.PermissionGranted;
		}

		// The state is checked once per frame end; WaitResponse does nothing and waits for a
		// handler to move the state on.
		while (permissionRequestState != PermissionRequestState.PermissionGranted) {
			yield return new WaitForEndOfFrame ();

			if (permissionRequestState == PermissionRequestState.ShowPermissionRequestMessage) {
				ShowPermissionMessage ();
			} else if (permissionRequestState == PermissionRequestState.ShowPermissionRequest) {
				RequestPermission();
			}
		}

		DebugLog.Info ("DownloadOBB.StartDownload", DebugType.System);
		DebugTimer timer = new DebugTimer ();
		
		if (!GooglePlayDownloader.RunningOnAndroid ()) {
			Debug.Log ("DownloadOBB. Not running android - quitting");
			GUI.Label (new Rect (10, 10, Screen.width - 10, 20), "GooglePlayDownloader only on Android device!");
			yield break;
		}
		expPath = GooglePlayDownloader.GetExpansionFilePath ();
		Debug.Log ("DownloadOBB. Get expansion path: " + expPath); 
		// A null path means external storage can't be used; the coroutine then ends without
		// loading a scene.
		if (expPath == null) {
			Debug.Log ("DownloadOBB. External storage not available"); 
			GUI.Label (new Rect (10, 10, Screen.width - 10, 20), "External storage is not available!");
		} else {
			string mainPath = GooglePlayDownloader.GetMainOBBPath (expPath);
			Debug.Log ("DownloadOBB. Get main path: " + mainPath); 
			if (mainPath != null) {
				Debug.Log ("DownloadOBB. Main path is not null, loading level now");
				StartCoroutine (loadLevel ());
			} else {
				Debug.Log ("DownloadOBB. Main path is null, Fetching OBB now");
				// The fetch starts the download; loadLevel still starts and polls until the file
				// appears.
				GooglePlayDownloader.FetchOBB ();
				StartCoroutine (loadLevel ());
			}
		}
		timer.Trace ("DownloadAndroidObb.StartDownload");
	}

	protected IEnumerator loadLevel()
	{
		DebugTimer timer = new DebugTimer ();
		string mainPath = GooglePlayDownloader.GetMainOBBPath (expPath);
		// The wait comes before each check, so even a file that already exists costs one 0.5
		// second pause.
		do {
			yield return new WaitForSeconds(0.5f);
			mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
			log("waiting mainPath " + mainPath);
			Debug.Log ("DownloadOBB.Loadlevel. waiting main OBB Path/Download");
		} while (mainPath == null);

		if (!downloadStarted) {
			downloadStarted = true;
			Debug.Log ("DownloadOBB.Loadlevel.Load from URI");
			string uri = "file://" + mainPath;

			log("downloading " + uri);
			WWW www = WWW.LoadFromCacheOrDownload (uri, 2);
			yield return www;
			// On error the scene stays as it is, and the error is only logged.
			if (www.error != null)
			{
				log("wwww error " + www.error);
				Debug.Log("DownloadOBB.Loadlevel www error" + www.error);
			} else {
				Debug.Log("DownloadOBB.Loadlevel sucess: loading scene:" + nextScene);
				SceneManager.LoadScene(nextScene);
			}
		}
		timer.Trace ("DownloadAndroidObb.loadLevel");
	}
}
