// Stand-in for Unity's engine (UnityEngine.AndroidJavaClass/AndroidJavaObject): a device stand-in; calls are logged and answered as a device granting every permission.
using System;
using System.Collections;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		const string PermissionPlugin = "com.weltetixallowed.unityplugin.NoodlePermissionGranter";

		readonly string className;

		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
			Log("new", args);
		}

		void Log(string member, object[] args)
		{
			string text = "";
			if (args != null)
			{
				for (int i = 0; i < args.Length; i++)
				{
					text += (i > 0 ? ", " : "") + (args[i] is AndroidJavaObject ? ((AndroidJavaObject)args[i]).className : Convert.ToString(args[i]));
				}
			}
			Console.Out.WriteLine("[Android] " + className + "." + member + "(" + text + ")");
		}

		// What the device does and answers; anything not known answers the type's default.
		object Answer(string member, object[] args, Type resultType)
		{
			Log(member, args);
			if (className == "com.unity3d.player.UnityPlayer" && member == "currentActivity")
			{
				return new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity");
			}
			if (className == PermissionPlugin)
			{
				switch (member)
				{
					case "CheckPermission":
						return true;
					case "ShouldShowRequestPermissionRationale":
						return false;
					case "grantPermission":
						UnitySendMessage("NoodlePermissionGranter", "permissionRequestCallbackInternal", "PERMISSION_GRANTED");
						return null;
					case "ShowAlert":
						UnitySendMessage("NoodlePermissionGranter", "OnAlertResponse", args != null && args.Length > 3 ? Convert.ToString(args[3]) : "");
						return null;
				}
			}
			if (resultType == typeof(AndroidJavaObject))
			{
				return new AndroidJavaObject(className + "." + member);
			}
			return null;
		}

		static T As<T>(object value)
		{
			return value is T ? (T)value : default(T);
		}

		// Like the Java side's UnitySendMessage: delivered to the active object of that name in a later frame.
		static void UnitySendMessage(string objectName, string methodName, string message)
		{
			GameObject target = GameObject.Find(objectName);
			MonoBehaviour runner = target != null ? target.GetComponent<MonoBehaviour>() : null;
			if (runner == null)
			{
				Debug.LogWarning("UnitySendMessage: object " + objectName + " not found");
				return;
			}
			runner.StartCoroutine(Deliver(target, methodName, message));
		}

		static IEnumerator Deliver(GameObject target, string methodName, string message)
		{
			yield return null;
			if (target != null)
			{
				target.SendMessage(methodName, message, SendMessageOptions.DontRequireReceiver);
			}
		}

		public void CallStatic(string methodName, params object[] args)
		{
			Answer(methodName, args, typeof(void));
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			return As<T>(Answer(methodName, args, typeof(T)));
		}

		public T GetStatic<T>(string fieldName)
		{
			return As<T>(Answer(fieldName, null, typeof(T)));
		}

		/// <summary>
		/// This is empty in this stub, while Unity's Dispose releases the Java-side reference.
		/// </summary>
		public void Dispose()
		{
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		/// <summary>
		/// This is logged as a "new" call, though Unity's AndroidJavaClass only looks up the class
		/// and creates no Java object.
		/// </summary>
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}
}
