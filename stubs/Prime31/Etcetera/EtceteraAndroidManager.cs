// Stand-in for Prime31's Etcetera Android event manager (Prime31.EtceteraAndroidManager): a hidden object, made on demand, that raises the plugin's answers on the frame after the call.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public class EtceteraAndroidManager : MonoBehaviour
	{
		public static event Action<string> alertButtonClickedEvent;
		public static event Action alertCancelledEvent;

		private static EtceteraAndroidManager instance;
		private static readonly Queue<string> buttonClicks = new Queue<string>();

		internal static void QueueButtonClick(string button)
		{
			if (instance == null)
			{
				// A missing manager means the engine was reset, so answers left from before are dropped.
				buttonClicks.Clear();
				GameObject go = new GameObject("EtceteraAndroidManager");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<EtceteraAndroidManager>();
			}
			buttonClicks.Enqueue(button);
		}

		private void Update()
		{
			while (buttonClicks.Count > 0)
			{
				string button = buttonClicks.Dequeue();
				if (alertButtonClickedEvent != null)
				{
					alertButtonClickedEvent(button);
				}
			}
		}
	}
}
