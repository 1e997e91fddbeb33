using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Slides a mini-game's UI elements in from and out to an offset of their resting place. The
/// callers hide everything (DisableAll), record the resting places once the layout is final
/// (SaveData), show the elements at their out places (EnableAll) and slide them in (InAll); OutAll
/// slides them back out.
/// </summary>
public class AnimateUI_InOut : MonoBehaviour
{
	[System.Serializable]
	public class Element
	{
		public GameObject target;
		/// <summary>
		/// The out place, relative to the resting place, in local units.
		/// </summary>
		public Vector3 outOffset;
		[HideInInspector]
		public Vector3 inPosition;
	}

	public List<Element> elements = new List<Element>();
	public float duration = 0.4f;

	private bool saved = false;
	private bool animating = false;
	private bool movingIn = false;
	private float elapsed = 0f;

	public void DisableAll()
	{
		foreach (Element element in elements)
		{
			if (element.target != null)
			{
				element.target.SetActive(false);
			}
		}
	}

	public void SaveData()
	{
		foreach (Element element in elements)
		{
			if (element.target != null)
			{
				element.inPosition = element.target.transform.localPosition;
			}
		}
		saved = true;
	}

	public void EnableAll()
	{
		foreach (Element element in elements)
		{
			if (element.target != null)
			{
				element.target.SetActive(true);
				if (saved)
				{
					element.target.transform.localPosition = element.inPosition + element.outOffset;
				}
			}
		}
	}

	public void InAll()
	{
		Begin(true);
	}

	public void OutAll()
	{
		Begin(false);
	}

	private void Begin(bool inwards)
	{
		// Without saved resting places there is nowhere to slide to.
		if (!saved)
		{
			return;
		}

		movingIn = inwards;
		elapsed = 0f;
		animating = true;
		Apply(duration > 0f ? 0f : 1f);
	}

	void Update()
	{
		if (!animating)
		{
			return;
		}

		elapsed += Time.deltaTime;
		Apply(duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f);
	}

	private void Apply(float t)
	{
		// Smoothstep easing: starts and ends gently.
		float eased = t * t * (3f - 2f * t);

		foreach (Element element in elements)
		{
			if (element.target == null)
			{
				continue;
			}

			Vector3 outPosition = element.inPosition + element.outOffset;
			Vector3 from = movingIn ? outPosition : element.inPosition;
			Vector3 to = movingIn ? element.inPosition : outPosition;
			element.target.transform.localPosition = Vector3.Lerp(from, to, eased);
		}

		if (t >= 1f)
		{
			animating = false;
		}
	}
}
