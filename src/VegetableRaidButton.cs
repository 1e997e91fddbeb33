/*
 * Slides a button between its hidden and revealed positions with linear iTween moves and passes
 * clicks to the owning game UI. Hide and HideHit also turn off the collider and the isEnabled
 * flag, so the button ignores hits until EnableButton is called.
 */
using UnityEngine;

public class VegetableRaidButton : MonoBehaviour {
	
	public enum buttonType{RIGHT, WRONG, GOLD, TIME};

	public CharacterGameUI_VegetableRaid fitUI;
	public buttonType type;
	
	[Header("Positions")]
	public Vector3 revealedPosition;
	public Vector3 hiddenPosition;
	
	public float time;

	public bool isEnabled = true;

	void Start () {
	}

	public void Reveal ()
	{
		iTween.MoveTo (this.gameObject, iTween.Hash ("position", this.revealedPosition, "time", this.time, "easetype", iTween.EaseType.linear));
	}

	public void Hide ()
	{
		iTween.MoveTo (this.gameObject, iTween.Hash ("position", this.hiddenPosition, "time", this.time, "easetype", iTween.EaseType.linear));
		DisableButton ();
	}

	public void HideHit ()
	{
		// The 0.16 second delay lets the shrink start before the slide away begins.
		iTween.MoveTo (this.gameObject, iTween.Hash ("position", this.hiddenPosition, "time", this.time, "easetype", iTween.EaseType.linear, "delay", 0.16f));

		// Offset is a fifth of the widget width, e.g. 200 wide gives 40. Mirrored buttons move
		// right, the others move left.
		float addPos = this.GetComponent<UIWidget> ().localSize.x * 0.2f;
		var pos = this.gameObject.transform.localPosition;

		if (this.transform.localScale.x < 0) {
			iTween.ScaleTo (this.gameObject, iTween.Hash ("scale", new Vector3 (-0.7f, 0.7f, 0.7f), "time", this.time / 3f));
			pos.x += addPos;
			this.gameObject.transform.localPosition = pos;
		} else {
			iTween.ScaleTo (this.gameObject, iTween.Hash ("scale", new Vector3 (0.7f, 0.7f, 0.7f), "time", this.time / 3f));
			pos.x -= addPos;
		    this.gameObject.transform.localPosition = pos;
		}
		DisableButton ();
	}

	public void JustHit ()
	{
		// Keeps the sign of the x scale so a mirrored button stays mirrored while it shrinks to
		// 70% in a third of the move time.
		if (this.transform.localScale.x < 0) {
			iTween.ScaleTo (this.gameObject, iTween.Hash ("scale", new Vector3 (-0.7f, 0.7f, 0.7f), "time", this.time / 3f));
		} else {
			iTween.ScaleTo (this.gameObject, iTween.Hash ("scale", new Vector3 (0.7f, 0.7f, 0.7f), "time", this.time / 3f));
		}
	}

	public void HideSelected ()
	{
	}

	public void Scale ()
	{
	}

	public void EnableButton ()
	{
		this.isEnabled = true;
		this.GetComponent<Collider> ().enabled = true;
	}

	public void DisableButton ()
	{
		this.isEnabled = false;
		this.GetComponent<Collider> ().enabled = false;
	}

	public void Hit ()
	{
		// A disabled button does not report the hit to the UI.
		if (!this.isEnabled)
			return;

		fitUI.HitButton (this);
	}
}
