// Stand-in for the Fyber ads SDK (FyberPlugin): the ad service is not rebuilt; a request finds an ad at once, and a shown ad stays on screen for two frames, then finishes as a completed view.
using System;
using UnityEngine;

namespace FyberPlugin
{
	public enum AdFormat
	{
		MBE,
		INTERSTITIAL
	}

	public enum AdStatus
	{
		OK,
		Error
	}

	public class Fyber
	{
		private string appId;
		private string userId;
		private string securityToken;

		public static Fyber With(string appId)
		{
			Fyber fyber = new Fyber();
			fyber.appId = appId;
			return fyber;
		}

		public Fyber WithUserId(string userId)
		{
			this.userId = userId;
			return this;
		}

		public Fyber WithSecurityToken(string securityToken)
		{
			this.securityToken = securityToken;
			return this;
		}

		/// <summary>
		/// Nothing is initialized and the security token is never used, whereas the SDK would start
		/// its session here.
		/// </summary>
		public Settings Start()
		{
			Debug.Log("Fyber (stand-in): started for app " + appId + ", user " + userId);
			return new Settings();
		}
	}

	public class Settings
	{
		private bool notifyUserOnReward = true;

		public Settings NotifyUserOnReward(bool shouldNotifyUserOnReward)
		{
			notifyUserOnReward = shouldNotifyUserOnReward;
			return this;
		}
	}

	public static class FyberCallback
	{
		public static event Action<Ad> AdAvailable;
		public static event Action<AdFormat> AdNotAvailable;
		public static event Action<RequestError> RequestFail;
		public static event Action<Ad> AdStarted;
		public static event Action<AdResult> AdFinished;
		public static event Action<string> NativeError;

		internal static void RaiseAdAvailable(Ad ad)
		{
			if (AdAvailable != null)
			{
				AdAvailable(ad);
			}
		}

		internal static void RaiseAdStarted(Ad ad)
		{
			if (AdStarted != null)
			{
				AdStarted(ad);
			}
		}

		internal static void RaiseAdFinished(AdResult result)
		{
			if (AdFinished != null)
			{
				AdFinished(result);
			}
		}
	}

	public class Ad
	{
		internal Ad(AdFormat adFormat)
		{
			AdFormat = adFormat;
		}

		public AdFormat AdFormat { get; internal set; }

		// The ad starts, stays on screen for two frames, then closes as a view watched to the end.
		public void Start()
		{
			Debug.Log("Fyber (stand-in): showing " + AdFormat);
			FyberCallback.RaiseAdStarted(this);
			GameObject screen = new GameObject("FyberAd");
			UnityEngine.Object.DontDestroyOnLoad(screen);
			screen.AddComponent<AdOnScreen>().format = AdFormat;
		}
	}

	// The shown ad: a hidden object that finishes the ad in its second frame.
	public class AdOnScreen : MonoBehaviour
	{
		internal AdFormat format;
		int frames;

		void Update()
		{
			if (++frames == 2)
			{
				Destroy(gameObject);
				FyberCallback.RaiseAdFinished(new AdResult(format, AdStatus.OK, "CLOSE_FINISHED"));
			}
		}
	}

	public class AdResult
	{
		internal AdResult(AdFormat adFormat, AdStatus status, string message)
		{
			AdFormat = adFormat;
			Status = status;
			Message = message;
		}

		public AdFormat AdFormat { get; internal set; }
		public AdStatus Status { get; internal set; }
		public string Message { get; internal set; }
	}

	public class RequestError
	{
		public string Description { get; internal set; }
	}

	public class RewardedVideoRequester
	{
		private bool notifyUserOnCompletion = true;

		public static RewardedVideoRequester Create()
		{
			return new RewardedVideoRequester();
		}

		/// <summary>
		/// The flag is only stored, so no notice is ever shown on completion, unlike the SDK.
		/// </summary>
		public RewardedVideoRequester NotifyUserOnCompletion(bool shouldNotifyUserOnCompletion)
		{
			notifyUserOnCompletion = shouldNotifyUserOnCompletion;
			return this;
		}

		/// <summary>
		/// An ad is found at once, and AdNotAvailable and RequestFail are never raised, unlike the
		/// SDK, which asks its server and may find no ad or fail.
		/// </summary>
		public void Request()
		{
			FyberCallback.RaiseAdAvailable(new Ad(AdFormat.MBE));
		}
	}

	public class InterstitialRequester
	{
		public static InterstitialRequester Create()
		{
			return new InterstitialRequester();
		}

		public void Request()
		{
			FyberCallback.RaiseAdAvailable(new Ad(AdFormat.INTERSTITIAL));
		}
	}

	public static class FyberLogger
	{
		private static bool logging;

		public static void EnableLogging(bool shouldLog)
		{
			logging = shouldLog;
		}
	}

	public static class IntegrationAnalyzer
	{
		public static void ShowTestSuite()
		{
			Debug.Log("Fyber (stand-in): the integration test suite is a device screen; nothing is shown");
		}
	}
}
