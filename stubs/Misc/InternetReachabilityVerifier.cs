// Working replacement for the Internet Reachability Verifier plugin (global InternetReachabilityVerifier), written from the game's callers: a scene object that verifies the connection by fetching its check URL with WWW.
using System.Collections;
using UnityEngine;

public class InternetReachabilityVerifier : MonoBehaviour
{
	public enum Status
	{
		Offline,
		PendingVerification,
		Error,
		NetVerified
	}

	public delegate void StatusChangedDelegate(Status newStatus);

	public event StatusChangedDelegate statusChangedDelegate;

	// The address fetched to verify the connection; any answer without an error counts as verified. A test points it at a server on this machine.
	public string customMethodURL = "https://clients3.google.com/generate_204";

	// Seconds to wait before trying again after a failed check.
	public float retryDelay = 10f;

	private static InternetReachabilityVerifier instance;
	private Status _status = Status.Offline;

	public static InternetReachabilityVerifier Instance
	{
		get
		{
			return instance;
		}
	}

	public Status status
	{
		get
		{
			return _status;
		}
		set
		{
			if (_status != value)
			{
				_status = value;
				if (statusChangedDelegate != null)
				{
					statusChangedDelegate(value);
				}
			}
		}
	}

	private void Awake()
	{
		instance = this;
	}

	private void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	private void Start()
	{
		StartCoroutine(Verify());
	}

	private IEnumerator Verify()
	{
		while (status != Status.NetVerified)
		{
			// A retry after an error keeps reporting the error until it succeeds.
			if (status != Status.Error)
			{
				status = Status.PendingVerification;
			}
			WWW www = new WWW(customMethodURL);
			yield return www;
			if (string.IsNullOrEmpty(www.error))
			{
				status = Status.NetVerified;
			}
			else
			{
				Debug.Log("InternetReachabilityVerifier: " + customMethodURL + " failed: " + www.error);
				status = Status.Error;
				yield return new WaitForSeconds(retryDelay);
			}
		}
	}
}
