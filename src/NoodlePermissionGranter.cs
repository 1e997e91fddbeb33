/*
 * Wraps an Android Java plugin class so Unity code can check and grant permissions, ask whether a
 * rationale should be shown, open the app settings and show an alert. Every public static entry
 * point first runs initialize if needed. That creates the component on a GameObject if none
 * exists, then caches the Java class and the current UnityPlayer activity. The statics are shared
 * by all calls. Awake forces the object's name to a fixed constant and keeps it across scene
 * loads. The two private string handlers turn incoming messages into the public static callbacks.
 */
using UnityEngine;
using System;

public class NoodlePermissionGranter : MonoBehaviour {

	private static NoodlePermissionGranter instance = null;
	/// <summary>
	/// This is set only at the end of initialize, so if creating a Java class or reading the
	/// activity throws, the next call tries again.
	/// </summary>
	private static bool initialized = false;
	private static AndroidJavaClass noodlePermissionGranterClass;
	private static AndroidJavaObject activity;

	private const string WRITE_EXTERNAL_STORAGE = "WRITE_EXTERNAL_STORAGE";
	private const string PERMISSION_GRANTED = "PERMISSION_GRANTED";
	private const string PERMISSION_DENIED = "PERMISSION_DENIED";
	private const string NOODLE_PERMISSION_GRANTER = "NoodlePermissionGranter";
	public static Action<bool> PermissionRequestCallback = null;
	public static Action AlertDialogDismissed;

	/// <summary>
	/// Calls send each member's position as an int, for example ACCESS_CHECKIN_PROPERTIES is 0 and
	/// ACCESS_COARSE_LOCATION is 1. Inserting or reordering members changes the number the Java
	/// side receives.
	/// </summary>
	public enum NoodleAndroidPermission
	{
		ACCESS_CHECKIN_PROPERTIES, ACCESS_COARSE_LOCATION, ACCESS_FINE_LOCATION,
		ACCESS_LOCATION_EXTRA_COMMANDS, ACCESS_NETWORK_STATE, ACCESS_NOTIFICATION_POLICY,
		ACCESS_WIFI_STATE, ACCOUNT_MANAGER, ADD_VOICEMAIL, BATTERY_STATS, BIND_ACCESSIBILITY_SERVICE,
		BIND_CARRIER_MESSAGING_SERVICE, BIND_CARRIER_SERVICES, BIND_CHOOSER_TARGET_SERVICE,
		BIND_DEVICE_ADMIN, BIND_DREAM_SERVICE, BIND_INCALL_SERVICE, BIND_INPUT_METHOD,
		BIND_MIDI_DEVICE_SERVICE, BIND_NFC_SERVICE, BIND_NOTIFICATION_LISTENER_SERVICE,
		BIND_PRINT_SERVICE, BIND_REMOTEVIEWS, BIND_TELECOM_CONNECTION_SERVICE, BIND_TEXT_SERVICE,
		BIND_TV_INPUT, BIND_VOICE_INTERACTION, BIND_VPN_SERVICE, BIND_WALLPAPER, BLUETOOTH, BLUETOOTH_ADMIN,
		BLUETOOTH_PRIVILEGED, BODY_SENSORS, BROADCAST_PACKAGE_REMOVED, BROADCAST_SMS, BROADCAST_STICKY,
		BROADCAST_WAP_PUSH, CALL_PHONE, CALL_PRIVILEGED, CAMERA, CAPTURE_AUDIO_OUTPUT, CAPTURE_SECURE_VIDEO_OUTPUT,
		CAPTURE_VIDEO_OUTPUT, CHANGE_COMPONENT_ENABLED_STATE, CHANGE_CONFIGURATION, CHANGE_NETWORK_STATE,
		CHANGE_WIFI_MULTICAST_STATE, CHANGE_WIFI_STATE, CLEAR_APP_CACHE, CONTROL_LOCATION_UPDATES,
		DELETE_CACHE_FILES, DELETE_PACKAGES, DIAGNOSTIC, DISABLE_KEYGUARD, DUMP, EXPAND_STATUS_BAR, FACTORY_TEST,
		FLASHLIGHT, GET_ACCOUNTS, GET_ACCOUNTS_PRIVILEGED, GET_PACKAGE_SIZE, GET_TASKS, GLOBAL_SEARCH,
		INSTALL_LOCATION_PROVIDER, INSTALL_PACKAGES, INSTALL_SHORTCUT, INTERNET, KILL_BACKGROUND_PROCESSES,
		LOCATION_HARDWARE, MANAGE_DOCUMENTS, MASTER_CLEAR, MEDIA_CONTENT_CONTROL, MODIFY_AUDIO_SETTINGS,
		MODIFY_PHONE_STATE, MOUNT_FORMAT_FILESYSTEMS, MOUNT_UNMOUNT_FILESYSTEMS, NFC, PACKAGE_USAGE_STATS,
		PERSISTENT_ACTIVITY, PROCESS_OUTGOING_CALLS, READ_CALENDAR, READ_CALL_LOG, READ_CONTACTS,
		READ_EXTERNAL_STORAGE, READ_FRAME_BUFFER, READ_INPUT_STATE, READ_LOGS, READ_PHONE_STATE, READ_SMS,
		READ_SYNC_SETTINGS, READ_SYNC_STATS, READ_VOICEMAIL, REBOOT, RECEIVE_BOOT_COMPLETED, RECEIVE_MMS, RECEIVE_SMS,
		RECEIVE_WAP_PUSH, RECORD_AUDIO, REORDER_TASKS, REQUEST_IGNORE_BATTERY_OPTIMIZATIONS, REQUEST_INSTALL_PACKAGES,
		RESTART_PACKAGES, SEND_RESPOND_VIA_MESSAGE, SEND_SMS, SET_ALARM, SET_ALWAYS_FINISH, SET_ANIMATION_SCALE,
		SET_DEBUG_APP, SET_PREFERRED_APPLICATIONS, SET_PROCESS_LIMIT, SET_TIME, SET_TIME_ZONE, SET_WALLPAPER,
		SET_WALLPAPER_HINTS, SIGNAL_PERSISTENT_PROCESSES, STATUS_BAR, SYSTEM_ALERT_WINDOW, TRANSMIT_IR, UNINSTALL_SHORTCUT,
		UPDATE_DEVICE_STATS, USE_FINGERPRINT, USE_SIP, VIBRATE, WAKE_LOCK, WRITE_APN_SETTINGS, WRITE_CALENDAR,
		WRITE_CALL_LOG, WRITE_CONTACTS, WRITE_EXTERNAL_STORAGE, WRITE_GSERVICES, WRITE_SECURE_SETTINGS,
		WRITE_SETTINGS, WRITE_SYNC_SETTINGS, WRITE_VOICEMAIL
	};

	public static void GrantPermission(NoodleAndroidPermission permission)
	{
		if(!initialized) {
			initialize();
		}
		noodlePermissionGranterClass.CallStatic("grantPermission", activity, (int)permission);
	}

	public static bool CheckPermission(NoodleAndroidPermission permission) 
	{
		if(!initialized) {
			initialize();
		}
		return noodlePermissionGranterClass.CallStatic<bool>("CheckPermission", activity, (int)permission);
	}

	public static bool ShouldShowRequestPermissionRationale(NoodleAndroidPermission permission) 
	{
		if(!initialized) {
			initialize();
		}
		return noodlePermissionGranterClass.CallStatic<bool>("ShouldShowRequestPermissionRationale", activity, (int)permission);
	}

	public static void OpenAppSettings() 
	{
		if(!initialized) {
			initialize();
		}
		noodlePermissionGranterClass.CallStatic("OpenAppSettings", activity);
	}

	public void Awake () {
		// If more than one instance wakes, the last one to run Awake becomes the shared instance.
		instance = this;
		GameObject.DontDestroyOnLoad(gameObject);

		//if the go doesn't already relate to the proper name, then adjust
		if(this.name != NOODLE_PERMISSION_GRANTER)
			this.name = NOODLE_PERMISSION_GRANTER;
	}

	private static void initialize ()
	{
		// AddComponent runs Awake at once on the new object, which also sets instance and the
		// name. The explicit name line repeats that.
		if(instance == null) //not actually added to the scene yet
		{
			GameObject go = new GameObject();
			instance = go.AddComponent<NoodlePermissionGranter>();
			go.name = NOODLE_PERMISSION_GRANTER;
		}

		noodlePermissionGranterClass = new AndroidJavaClass("com.weltetixallowed.unityplugin.NoodlePermissionGranter");

		AndroidJavaClass actclass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		// The activity is read once and reused by every later call, so the plugin always receives
		// the activity that was current at first use.
		activity = actclass.GetStatic<AndroidJavaObject>("currentActivity");
		initialized = true;
	}

	private void permissionRequestCallbackInternal(string message)
	{
		// Only an exact match with PERMISSION_GRANTED gives true. PERMISSION_DENIED, an empty
		// string or any other text gives false.
		bool result = message == PERMISSION_GRANTED;
		// With no subscriber the result is dropped without error.
		if(PermissionRequestCallback != null)
			PermissionRequestCallback(result);
	}

	private void OnAlertResponse(string message)
	{
		// The message text is ignored, so any response counts as a dismissal.
		if(AlertDialogDismissed != null)
			AlertDialogDismissed();
	}

	public static void ShowAlert (string titleText, string messageBodyText, string okButtonText)
	{
		if(!initialized) {
			initialize();
		}
		noodlePermissionGranterClass.CallStatic("ShowAlert", activity, titleText, messageBodyText, okButtonText, string.Empty);
	}
}
