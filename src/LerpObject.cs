using UnityEngine;

/// <summary>
/// Moves its object between an off-screen and an on-screen local position (the music-box
/// gramophone), easing over duration seconds from wherever it is at the start of a move.
/// </summary>
public class LerpObject : MonoBehaviour
{
	public Vector3 offScreenPosition;
	public Vector3 onScreenPosition;
	public float duration = 1f;

	private Vector3 from;
	private Vector3 to;
	private float elapsed;
	private bool moving = false;

	public void StartMovingIn()
	{
		StartMoving(onScreenPosition);
	}

	public void StartMovingOut()
	{
		StartMoving(offScreenPosition);
	}

	private void StartMoving(Vector3 target)
	{
		from = transform.localPosition;
		to = target;
		elapsed = 0f;
		moving = true;
		if (duration <= 0f)
		{
			Move(1f);
		}
	}

	void Update()
	{
		if (!moving)
		{
			return;
		}

		elapsed += Time.deltaTime;
		Move(Mathf.Clamp01(elapsed / duration));
	}

	private void Move(float t)
	{
		float eased = t * t * (3f - 2f * t);
		transform.localPosition = Vector3.Lerp(from, to, eased);
		if (t >= 1f)
		{
			moving = false;
		}
	}
}
