/*
 * Inspector settings for signpost toggles; the subclass Start fills originalSize and signSprite
 * for use by Show and Hide.
 */
using UnityEngine;

public class SignPostToggleBase : MonoBehaviour
{
	[Header("Type")]
	public SignPostManager.SignPostType type;

	[Header("Options")]
	public bool hideSprite;
	public bool tweenScale;
	public bool ignoreManagerCheck;

	[Header("Tween From Manager")]
	public bool getTweenFromManager;
	public SignPostTweenType tweenType;

	protected Vector3 originalSize;
	protected UISprite signSprite;
}
