// Working replacement for NGUI's widgets (UIRect, UIWidget, UISprite, UITexture, UILabel, UIPanel, UIRoot, UIAtlas, UIFont), written from the game's callers; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public enum AnchorUpdate
	{
		OnEnable,
		OnUpdate,
		OnStart,
	}

	public class AnchorPoint
	{
		public Transform target;
		public float relative;
		public int absolute;

		public AnchorPoint()
		{
		}

		public AnchorPoint(float relative)
		{
			this.relative = relative;
		}
	}

	public AnchorPoint leftAnchor = new AnchorPoint(0f);
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint(0f);
	public AnchorPoint topAnchor = new AnchorPoint(1f);
	public AnchorUpdate updateAnchors = AnchorUpdate.OnUpdate;

	public GameObject cachedGameObject
	{
		get { return gameObject; }
	}

	public Transform cachedTransform
	{
		get { return transform; }
	}

	public abstract float alpha { get; set; }

	public abstract Vector3[] worldCorners { get; }

	internal bool isAnchored
	{
		get { return leftAnchor.target != null || rightAnchor.target != null || bottomAnchor.target != null || topAnchor.target != null; }
	}

	public void SetAnchor(GameObject go)
	{
		SetAnchor(go != null ? go.transform : null);
	}

	public void SetAnchor(Transform t)
	{
		leftAnchor.target = t;
		rightAnchor.target = t;
		bottomAnchor.target = t;
		topAnchor.target = t;
		leftAnchor.relative = 0f;
		rightAnchor.relative = 1f;
		bottomAnchor.relative = 0f;
		topAnchor.relative = 1f;
		leftAnchor.absolute = 0;
		rightAnchor.absolute = 0;
		bottomAnchor.absolute = 0;
		topAnchor.absolute = 0;
		ResetAndUpdateAnchors();
	}

	// Anchors are read afresh on every update, so there is nothing cached to reset.
	public void ResetAnchors()
	{
	}

	public void ResetAndUpdateAnchors()
	{
		ResetAnchors();
		UpdateAnchors();
	}

	internal void UpdateAnchors()
	{
		if (isAnchored)
		{
			OnAnchor();
		}
	}

	protected virtual void OnAnchor()
	{
	}

	protected virtual void OnEnable()
	{
		if (updateAnchors == AnchorUpdate.OnEnable)
		{
			UpdateAnchors();
		}
	}

	protected virtual void Start()
	{
		if (updateAnchors == AnchorUpdate.OnStart)
		{
			UpdateAnchors();
		}
	}

	protected virtual void Update()
	{
		if (updateAnchors == AnchorUpdate.OnUpdate)
		{
			UpdateAnchors();
		}
	}

	// Corners of a rect (bottom-left, top-left, top-right, bottom-right) in world space; a plain transform is a point.
	internal static Vector3[] CornersOf(Transform t)
	{
		UIRect rect = t.GetComponent<UIRect>();
		if (rect != null)
		{
			return rect.worldCorners;
		}
		Vector3 p = t.position;
		return new Vector3[] { p, p, p, p };
	}
}

public class UIWidget : UIRect
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	internal static readonly List<UIWidget> active = new List<UIWidget>();

	Color mColor = Color.white;
	Pivot mPivot = Pivot.Center;
	int mWidth = 100;
	int mHeight = 100;
	int mDepth;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public override float alpha
	{
		get { return mColor.a; }
		set { mColor.a = value; }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public virtual int width
	{
		get { return mWidth; }
		// Width and height store whatever value they are given in this stub, even zero or
		// negative; NGUI raises a value below the widget's minimum size, 2 by default, up to that
		// minimum.
		set { mWidth = value; }
	}

	public virtual int height
	{
		get { return mHeight; }
		set { mHeight = value; }
	}

	public virtual Vector2 localSize
	{
		get { return new Vector2(width, height); }
	}

	public Pivot pivot
	{
		get { return mPivot; }
		set { mPivot = value; }
	}

	// Where the pivot sits inside the rect, 0..1 from the left and from the bottom.
	internal Vector2 pivotOffset
	{
		get
		{
			int p = (int)mPivot;
			float x = (p % 3) * 0.5f;
			float y = 1f - (p / 3) * 0.5f;
			return new Vector2(x, y);
		}
	}

	internal Vector4 localRect
	{
		get
		{
			Vector2 po = pivotOffset;
			float x0 = -po.x * width;
			float y0 = -po.y * height;
			return new Vector4(x0, y0, x0 + width, y0 + height);
		}
	}

	public override Vector3[] worldCorners
	{
		get
		{
			Vector4 r = localRect;
			Transform t = transform;
			return new Vector3[]
			{
				t.TransformPoint(new Vector3(r.x, r.y, 0f)),
				t.TransformPoint(new Vector3(r.x, r.w, 0f)),
				t.TransformPoint(new Vector3(r.z, r.w, 0f)),
				t.TransformPoint(new Vector3(r.z, r.y, 0f)),
			};
		}
	}

	protected override void OnEnable()
	{
		active.Add(this);
		base.OnEnable();
	}

	protected virtual void OnDisable()
	{
		active.Remove(this);
	}

	// Places the edges that have a target on that target's rect (relative) plus the offset (absolute), in the parent's space.
	protected override void OnAnchor()
	{
		Transform t = transform;
		Transform parent = t.parent;
		Vector3 pos = t.localPosition;
		Vector3 scale = t.localScale;
		Vector2 po = pivotOffset;
		float left = pos.x - po.x * width * scale.x;
		float bottom = pos.y - po.y * height * scale.y;
		float right = left + width * scale.x;
		float top = bottom + height * scale.y;

		if (leftAnchor.target != null)
		{
			left = AnchorEdge(leftAnchor, parent, true);
		}
		if (rightAnchor.target != null)
		{
			right = AnchorEdge(rightAnchor, parent, true);
		}
		if (bottomAnchor.target != null)
		{
			bottom = AnchorEdge(bottomAnchor, parent, false);
		}
		if (topAnchor.target != null)
		{
			top = AnchorEdge(topAnchor, parent, false);
		}

		float sx = scale.x != 0f ? scale.x : 1f;
		float sy = scale.y != 0f ? scale.y : 1f;
		width = Mathf.RoundToInt((right - left) / sx);
		height = Mathf.RoundToInt((top - bottom) / sy);
		pos.x = left + po.x * (right - left);
		pos.y = bottom + po.y * (top - bottom);
		t.localPosition = pos;
	}

	static float AnchorEdge(AnchorPoint ap, Transform parent, bool horizontal)
	{
		Vector3[] c = CornersOf(ap.target);
		for (int i = 0; i < 4; ++i)
		{
			c[i] = parent != null ? parent.InverseTransformPoint(c[i]) : c[i];
		}
		float edge = horizontal ? Mathf.Lerp(c[0].x, c[2].x, ap.relative) : Mathf.Lerp(c[0].y, c[1].y, ap.relative);
		return edge + ap.absolute;
	}
}

public abstract class UIBasicSprite : UIWidget
{
	public enum Flip
	{
		Nothing,
		Horizontally,
		Vertically,
		Both,
	}

	Flip mFlip = Flip.Nothing;
	float mFillAmount = 1f;

	public Flip flip
	{
		get { return mFlip; }
		set { mFlip = value; }
	}

	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}
}

public class UISprite : UIBasicSprite
{
	UIAtlas mAtlas;
	string mSpriteName;

	public UIAtlas atlas
	{
		get { return mAtlas; }
		set { mAtlas = value; }
	}

	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value; }
	}
}

public class UITexture : UIBasicSprite
{
	Texture mTexture;

	public Texture mainTexture
	{
		get { return mTexture; }
		set { mTexture = value; }
	}
}

public class UILabel : UIWidget
{
	public enum Effect
	{
		None,
		Shadow,
		Outline,
		Outline8,
	}

	public enum Overflow
	{
		ShrinkContent,
		ClampContent,
		ResizeFreely,
		ResizeHeight,
	}

	public enum Crispness
	{
		Never,
		OnDesktop,
		Always,
	}

	public Crispness keepCrispWhenShrunk = Crispness.OnDesktop;

	string mText = "";
	UIFont mFont;
	int mFontSize = 16;
	FontStyle mFontStyle = FontStyle.Normal;
	int mSpacingX;
	Effect mEffectStyle = Effect.None;
	Color mEffectColor = Color.black;
	Vector2 mEffectDistance = Vector2.one;
	bool mApplyGradient;
	Color mGradientTop = Color.white;
	Color mGradientBottom = new Color(0.7f, 0.7f, 0.7f);
	Overflow mOverflow = Overflow.ShrinkContent;

	public string text
	{
		get { return mText; }
		set
		{
			mText = value ?? "";
			if (mOverflow == Overflow.ResizeFreely)
			{
				ProcessText();
			}
		}
	}

	public UIFont bitmapFont
	{
		get { return mFont; }
		set { mFont = value; }
	}

	public int fontSize
	{
		get { return mFontSize; }
		// Any size is kept as given in this stub; NGUI clamps fontSize to the range 0 to 256.
		set { mFontSize = value; }
	}

	public FontStyle fontStyle
	{
		get { return mFontStyle; }
		set { mFontStyle = value; }
	}

	public int spacingX
	{
		get { return mSpacingX; }
		set { mSpacingX = value; }
	}

	public Effect effectStyle
	{
		get { return mEffectStyle; }
		set { mEffectStyle = value; }
	}

	public Color effectColor
	{
		get { return mEffectColor; }
		set { mEffectColor = value; }
	}

	public Vector2 effectDistance
	{
		get { return mEffectDistance; }
		set { mEffectDistance = value; }
	}

	public bool applyGradient
	{
		get { return mApplyGradient; }
		set { mApplyGradient = value; }
	}

	public Color gradientTop
	{
		get { return mGradientTop; }
		set { mGradientTop = value; }
	}

	public Color gradientBottom
	{
		get { return mGradientBottom; }
		set { mGradientBottom = value; }
	}

	public Overflow overflowMethod
	{
		get { return mOverflow; }
		set
		{
			mOverflow = value;
			if (mOverflow == Overflow.ResizeFreely)
			{
				ProcessText();
			}
		}
	}

	// Lays the text out with NGUIText's glyph widths; a label that resizes freely takes the text's size.
	public void ProcessText()
	{
		// Only a freely resizing label is measured in this stub, and every other overflow mode
		// leaves the label as it is. NGUI's ProcessText also wraps, shrinks or clamps text for
		// those modes.
		if (mOverflow != Overflow.ResizeFreely)
		{
			return;
		}
		NGUIText.fontSize = mFontSize;
		NGUIText.spacingX = mSpacingX;
		NGUIText.fontStyle = mFontStyle;
		float w = 0f;
		int prev = 0;
		// All characters are summed as one line, with no breaks at newlines or wrapping. The
		// height is simply the font size, so "ab\ncd" comes out as wide as the four glyphs
		// together and one line tall.
		foreach (char ch in mText)
		{
			w += NGUIText.GetGlyphWidth(ch, prev);
			prev = ch;
		}
		width = Mathf.Max(2, Mathf.RoundToInt(w));
		height = Mathf.Max(2, mFontSize);
	}
}

public class UIDrawCall : MonoBehaviour
{
	public enum Clipping
	{
		None,
		TextureMask,
		SoftClip,
		ConstrainButDontClip,
	}
}

public class UIPanel : UIRect
{
	float mAlpha = 1f;
	UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
	Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
	Vector2 mClipOffset = Vector2.zero;
	public int depth;

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	public UIDrawCall.Clipping clipping
	{
		get { return mClipping; }
		set { mClipping = value; }
	}

	public Vector4 baseClipRegion
	{
		get { return mClipRange; }
		set { mClipRange = value; }
	}

	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set { mClipOffset = value; }
	}

	// The visible region in the panel's own space: centre x, y and size z, w. Without clipping it is the screen.
	internal Vector4 finalClipRegion
	{
		get
		{
			if (mClipping != UIDrawCall.Clipping.None)
			{
				return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, mClipRange.z, mClipRange.w);
			}
			UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);
			float h = root != null ? root.manualHeight : Screen.height;
			float w = Screen.height > 0 ? h * Screen.width / Screen.height : h;
			return new Vector4(mClipOffset.x, mClipOffset.y, w, h);
		}
	}

	public override Vector3[] worldCorners
	{
		get
		{
			Vector4 cr = finalClipRegion;
			float x0 = cr.x - cr.z * 0.5f;
			float y0 = cr.y - cr.w * 0.5f;
			float x1 = x0 + cr.z;
			float y1 = y0 + cr.w;
			Transform t = transform;
			return new Vector3[]
			{
				t.TransformPoint(new Vector3(x0, y0, 0f)),
				t.TransformPoint(new Vector3(x0, y1, 0f)),
				t.TransformPoint(new Vector3(x1, y1, 0f)),
				t.TransformPoint(new Vector3(x1, y0, 0f)),
			};
		}
	}

	// The offset that brings the rect (min, max), in the panel's space, inside the clip region.
	public virtual Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max)
	{
		Vector4 cr = finalClipRegion;
		Vector2 areaMin = new Vector2(cr.x - cr.z * 0.5f, cr.y - cr.w * 0.5f);
		Vector2 areaMax = new Vector2(cr.x + cr.z * 0.5f, cr.y + cr.w * 0.5f);
		return new Vector3(ConstrainAxis(min.x, max.x, areaMin.x, areaMax.x), ConstrainAxis(min.y, max.y, areaMin.y, areaMax.y), 0f);
	}

	static float ConstrainAxis(float min, float max, float areaMin, float areaMax)
	{
		float excess = (max - min) - (areaMax - areaMin);
		if (excess > 0f)
		{
			// Content bigger than the area: it may move as far as it overhangs.
			areaMin -= excess;
			areaMax += excess;
		}
		float offset = 0f;
		if (min < areaMin)
		{
			offset += areaMin - min;
		}
		if (max > areaMax)
		{
			offset -= max - areaMax;
		}
		return offset;
	}

	internal bool ContainsWorldPoint(Vector3 world)
	{
		if (mClipping == UIDrawCall.Clipping.None)
		{
			return true;
		}
		Vector3 p = transform.InverseTransformPoint(world);
		Vector4 cr = finalClipRegion;
		return Mathf.Abs(p.x - cr.x) <= cr.z * 0.5f && Mathf.Abs(p.y - cr.y) <= cr.w * 0.5f;
	}

	public bool IsVisible(UIWidget w)
	{
		if (w == null || !w.enabled || !w.gameObject.activeInHierarchy || w.alpha < 0.001f)
		{
			return false;
		}
		if (mClipping == UIDrawCall.Clipping.None)
		{
			return true;
		}
		Vector4 cr = finalClipRegion;
		Vector3[] corners = w.worldCorners;
		Vector3 a = transform.InverseTransformPoint(corners[0]);
		Vector3 b = transform.InverseTransformPoint(corners[2]);
		float minX = Mathf.Min(a.x, b.x), maxX = Mathf.Max(a.x, b.x);
		float minY = Mathf.Min(a.y, b.y), maxY = Mathf.Max(a.y, b.y);
		return maxX >= cr.x - cr.z * 0.5f && minX <= cr.x + cr.z * 0.5f && maxY >= cr.y - cr.w * 0.5f && minY <= cr.y + cr.w * 0.5f;
	}
}

public class UIRoot : MonoBehaviour
{
	public static List<UIRoot> list = new List<UIRoot>();

	public int manualHeight = 720;

	void OnEnable()
	{
		list.RemoveAll(r => r == null);
		list.Add(this);
	}

	void OnDisable()
	{
		list.Remove(this);
	}

	// A fixed-height root: one unit of the UI is one pixel of a screen manualHeight pixels high, and the screen is 2 units high.
	void Update()
	{
		if (manualHeight > 0)
		{
			float s = 2f / manualHeight;
			transform.localScale = new Vector3(s, s, s);
		}
	}
}

public class UISpriteData
{
}

public class UIAtlas : MonoBehaviour
{
	Material material;
	List<UISpriteData> mSprites = new List<UISpriteData>();
	float mPixelSize = 1f;
	UIAtlas mReplacement;
	bool mPremultipliedAlpha;

	// An atlas with a replacement hands every question to the replacement.
	public UIAtlas replacement
	{
		get { return mReplacement; }
		set
		{
			// This stub refuses only the atlas itself. NGUI also clears the other atlas's
			// replacement when that one already points back to this atlas.
			mReplacement = value != this ? value : null;
		}
	}

	public Material spriteMaterial
	{
		get { return mReplacement != null ? mReplacement.spriteMaterial : material; }
		set
		{
			if (mReplacement != null)
			{
				mReplacement.spriteMaterial = value;
			}
			else
			{
				material = value;
			}
		}
	}

	public List<UISpriteData> spriteList
	{
		get { return mReplacement != null ? mReplacement.spriteList : mSprites; }
		set
		{
			if (mReplacement != null)
			{
				mReplacement.spriteList = value;
			}
			else
			{
				mSprites = value;
			}
		}
	}

	public float pixelSize
	{
		get { return mReplacement != null ? mReplacement.pixelSize : mPixelSize; }
		set
		{
			if (mReplacement != null)
			{
				mReplacement.pixelSize = value;
			}
			else
			{
				mPixelSize = value;
			}
		}
	}

	public bool premultipliedAlpha
	{
		// Nothing in this stub ever sets mPremultipliedAlpha, so an atlas without a replacement
		// always answers false. NGUI works the value out from whether the material's shader name
		// contains "Premultiplied".
		get { return mReplacement != null ? mReplacement.premultipliedAlpha : mPremultipliedAlpha; }
	}
}

public class UIFont : MonoBehaviour
{
	Font mDynamicFont;
	FontStyle mDynamicFontStyle = FontStyle.Normal;
	UIFont mReplacement;

	public UIFont replacement
	{
		get { return mReplacement; }
		set
		{
			// As with UIAtlas, only the font itself is refused here; NGUI also clears the other
			// font's replacement when it points back to this one.
			mReplacement = value != this ? value : null;
		}
	}

	public Font dynamicFont
	{
		get { return mReplacement != null ? mReplacement.dynamicFont : mDynamicFont; }
		set
		{
			if (mReplacement != null)
			{
				mReplacement.dynamicFont = value;
			}
			else
			{
				mDynamicFont = value;
			}
		}
	}

	public FontStyle dynamicFontStyle
	{
		get { return mReplacement != null ? mReplacement.dynamicFontStyle : mDynamicFontStyle; }
		set
		{
			if (mReplacement != null)
			{
				mReplacement.dynamicFontStyle = value;
			}
			else
			{
				mDynamicFontStyle = value;
			}
		}
	}
}
