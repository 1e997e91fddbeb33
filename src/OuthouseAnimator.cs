using UnityEngine;

public class OuthouseAnimator : MonoBehaviour
{
	// Animation State Controller
	private Animator animController;

	// Use this for initialization
	void Start()
	{
		animController = GetComponent<Animator>();
	}

	/// <summary>
	/// When tapped, the outhouse will play an animation to open/close.
	/// </summary>
	public void OnTapOuthouse()
	{
		// This only toggles from a settled state. Taps during a transition or in any other state
		// are ignored. The names must match the controller's full state paths.
		int currentStateHash = animController.GetCurrentAnimatorStateInfo(0).NameHash();
		if (currentStateHash == Animator.StringToHash("Base Layer.door_closed"))
		{
			animController.SetTrigger("Open");
		}
		else if (currentStateHash == Animator.StringToHash("Base Layer.door_open"))
		{
			animController.SetTrigger("Close");
		}
	}
}
