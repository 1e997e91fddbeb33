using UnityEngine;

/// <summary>
/// Play time in seconds for the metrics: Session since this launch, Total over every launch. The
/// total of earlier launches is kept in PlayerPrefs and written when the app pauses or quits.
/// </summary>
public class MetricTimeMilestone : MonoBehaviour
{
	private const string totalKey = "MetricPlayTimeTotal";

	private float previousTotal;
	private float session;

	public float Total
	{
		get { return previousTotal + session; }
	}

	public float Session
	{
		get { return session; }
	}

	void Awake()
	{
		previousTotal = PlayerPrefs.GetFloat(totalKey, 0f);
	}

	void Update()
	{
		session += Time.deltaTime;
	}

	void OnApplicationPause(bool paused)
	{
		if (paused)
		{
			Store();
		}
	}

	void OnApplicationQuit()
	{
		Store();
	}

	private void Store()
	{
		PlayerPrefs.SetFloat(totalKey, Total);
		PlayerPrefs.Save();
	}
}
