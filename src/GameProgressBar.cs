/*
 * Drives two clipped panels as bars. The XP panel's clip offset eases toward a target set by
 * SetXp, and the time panel's offset follows elapsed time divided by maxTime. Start records where
 * both holders rest, pushes them hideOffset out to opposite sides and slides them back with Show;
 * Hide slides them out again. Time advances by itself every frame, and SetRawTime can overwrite
 * it.
 */
using UnityEngine;

public class GameProgressBar : MonoBehaviour
{
	public UIPanel xpPanel;

	public UIPanel timePanel;

	public float updateSpeed;

	[Header("XP")]
	public float currentXpValue;

	public float xpValueTo;

	public float xpMultiplier;

	[Header("Time")]
	public float currentTimevalue;

	public float timeValueTo;

	public float timeMultiplier;

	public float rawTime;

	public float internalRawTime;

	public float maxTime;

	[Header("Transitions")]
	public Vector3 xpFinalPosition;

	public GameObject xpHolder;

	public Vector3 timeFinalPosition;

	public GameObject timeHolder;

	public iTween.EaseType easeType;

	public float time;

	public float hideOffset;

	private Vector2 v = Vector2.zero;

	private void Awake()
	{
	}

	private void Start()
	{
		this.v.x = 0f;
		this.xpPanel.clipOffset = this.v;
		this.xpFinalPosition = this.xpHolder.transform.position;
		this.timeFinalPosition = this.timeHolder.transform.position;
		// The XP holder starts shifted by +hideOffset and the time holder by -hideOffset, so Show
		// slides them in from opposite sides.
		this.xpHolder.transform.position += new Vector3(this.hideOffset, 0f, 0f);
		this.timeHolder.transform.position -= new Vector3(this.hideOffset, 0f, 0f);
		this.Show();
	}

	public void Show()
	{
		iTween.MoveTo(this.xpHolder, iTween.Hash(new object[]
		{
			"position",
			this.xpFinalPosition,
			"time",
			this.time,
			"easetype",
			this.easeType
		}));
		iTween.MoveTo(this.timeHolder, iTween.Hash(new object[]
		{
			"position",
			this.timeFinalPosition,
			"time",
			this.time,
			"easetype",
			this.easeType
		}));
	}

	public void Hide()
	{
		iTween.MoveTo(this.xpHolder, iTween.Hash(new object[]
		{
			"position",
			this.xpFinalPosition + new Vector3(this.hideOffset, 0f, 0f),
			"time",
			this.time,
			"easetype",
			this.easeType
		}));
		iTween.MoveTo(this.timeHolder, iTween.Hash(new object[]
		{
			"position",
			this.timeFinalPosition - new Vector3(this.hideOffset, 0f, 0f),
			"time",
			this.time,
			"easetype",
			this.easeType
		}));
	}

	private void Update()
	{
		this.rawTime += Time.deltaTime;
		// The displayed time eases toward rawTime at a rate of deltaTime times 10, which smooths
		// sudden jumps made by SetRawTime.
		this.internalRawTime = Mathf.Lerp(this.internalRawTime, this.rawTime, Time.deltaTime * 10f);
		// maxTime must be set to a non-zero value through SetMaxTime, because it is used as the
		// divisor.
		float time = this.internalRawTime / this.maxTime;
		// The offset is the clip width times (multiplier - 1). A multiplier of 1 gives offset 0,
		// and 0.5 with a width of 200 gives -100.
		this.xpValueTo = this.xpPanel.baseClipRegion.z * (this.xpMultiplier - 1f);
		// With a width of 300, halfway through gives -150. Fractions above 1 push past the full
		// width.
		this.timeValueTo = this.timePanel.baseClipRegion.z * -time;
		this.currentXpValue = Mathf.Lerp(this.currentXpValue, this.xpValueTo, Time.deltaTime * this.updateSpeed);
		// Unlike XP, the time value is applied directly with no easing.
		this.currentTimevalue = this.timeValueTo;
		// One vector is shared by both panels; only x changes, so y stays 0.
		this.v.x = this.currentXpValue;
		this.xpPanel.clipOffset = this.v;
		this.v.x = this.currentTimevalue;
		this.timePanel.clipOffset = this.v;
	}

	public void SetXp(float xp)
	{
		this.xpMultiplier = xp;
	}

	public void SetTime(float time)
	{
		this.timeMultiplier = time;
	}

	public void SetRawTime(float time)
	{
		this.rawTime = time;
	}

	public void SetMaxTime(int time)
	{
		this.maxTime = (float)time;
	}
}
