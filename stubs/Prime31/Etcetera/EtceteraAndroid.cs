// Stand-in for Prime31's Etcetera Android plugin (Prime31.EtceteraAndroid): a device plugin that is not rebuilt; calls are logged and answered as a device with every permission granted.
using UnityEngine;

namespace Prime31
{
	public static class EtceteraAndroid
	{
		public static bool checkSelfPermission(string permission)
		{
			return true;
		}

		public static void requestPermissions(string[] permissions, int requestCode)
		{
			Debug.Log("EtceteraAndroid.requestPermissions: " + string.Join(", ", permissions) + " (" + requestCode + ")");
		}

		public static void enableImmersiveMode(bool shouldEnable)
		{
			Debug.Log("EtceteraAndroid.enableImmersiveMode: " + shouldEnable);
		}

		public static void setAlertDialogTheme(int theme)
		{
			Debug.Log("EtceteraAndroid.setAlertDialogTheme: " + theme);
		}

		public static bool saveImageToGallery(string pathToPhoto, string title)
		{
			Debug.Log("EtceteraAndroid.saveImageToGallery: " + pathToPhoto + " as " + title);
			return true;
		}

		public static void showAlert(string title, string message, string positiveButton)
		{
			showAlert(title, message, positiveButton, string.Empty);
		}

		// The alert is answered by its first button on the next frame, through EtceteraAndroidManager.alertButtonClickedEvent.
		public static void showAlert(string title, string message, string positiveButton, string negativeButton)
		{
			Debug.Log("EtceteraAndroid.showAlert: " + title + " / " + message + " [" + positiveButton + "]");
			EtceteraAndroidManager.QueueButtonClick(positiveButton);
		}
	}
}
