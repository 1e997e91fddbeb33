// Working replacement for NGUI's layout and scrolling (UIGrid, UITable, UIScrollView, UICenterOnChild), written from the game's callers.
using System.Collections.Generic;
using UnityEngine;

// The part UIGrid and UITable share: a reposition on Start and on request, over the children to lay out.
public abstract class UIWidgetContainer : MonoBehaviour
{
	protected bool mReposition;

	public bool repositionNow
	{
		set
		{
			if (value)
			{
				mReposition = true;
				// Setting the flag only switches the component back on. Unlike NGUI's UIGrid and
				// UITable, which turn themselves off after a reposition, these stay enabled and
				// check the flag every frame.
				enabled = true;
			}
		}
	}

	void Start()
	{
		Reposition();
	}

	public abstract void Reposition();

	protected List<Transform> LayoutChildren(bool hideInactive, bool sortByName)
	{
		mReposition = false;
		List<Transform> children = new List<Transform>();
		foreach (Transform child in transform)
		{
			if (!hideInactive || child.gameObject.activeSelf)
			{
				children.Add(child);
			}
		}
		if (sortByName)
		{
			children.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		}
		return children;
	}
}

public class UIGrid : UIWidgetContainer
{
	public delegate void OnReposition();

	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public enum Sorting
	{
		None,
		Alphabetic,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive;
	public OnReposition onReposition;


	void Update()
	{
		if (mReposition)
		{
			Reposition();
		}
	}

	// Lays the children out in cells from the grid's origin, left to right and downwards, maxPerLine to a line.
	public override void Reposition()
	{
		List<Transform> children = LayoutChildren(hideInactive, sorting == Sorting.Alphabetic);
		int x = 0;
		int y = 0;
		foreach (Transform child in children)
		{
			Vector3 pos = child.localPosition;
			pos = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, -cellHeight * y, pos.z)
				: new Vector3(cellWidth * y, -cellHeight * x, pos.z);
			child.localPosition = pos;
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
		if (onReposition != null)
		{
			onReposition();
		}
	}
}

public class UITable : UIWidgetContainer
{
	public delegate void OnReposition();

	public int columns;
	public Vector2 padding = Vector2.zero;
	public bool hideInactive = true;
	public bool sorting;
	public OnReposition onReposition;


	void LateUpdate()
	{
		if (mReposition)
		{
			Reposition();
		}
	}

	// Lays the children out in rows of 'columns' cells (one row when 0); each column is as wide and each row as high as its largest widget.
	public override void Reposition()
	{
		List<Transform> children = LayoutChildren(hideInactive, sorting);
		int cols = columns > 0 ? columns : Mathf.Max(1, children.Count);
		int rows = children.Count > 0 ? (children.Count + cols - 1) / cols : 0;
		float[] colWidth = new float[cols];
		float[] rowHeight = new float[rows];
		for (int i = 0; i < children.Count; ++i)
		{
			Vector2 size = SizeOf(children[i]);
			colWidth[i % cols] = Mathf.Max(colWidth[i % cols], size.x);
			rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], size.y);
		}
		for (int i = 0; i < children.Count; ++i)
		{
			int c = i % cols;
			int r = i / cols;
			float x = padding.x;
			for (int k = 0; k < c; ++k)
			{
				x += colWidth[k] + padding.x * 2f;
			}
			float y = padding.y;
			for (int k = 0; k < r; ++k)
			{
				y += rowHeight[k] + padding.y * 2f;
			}
			Transform child = children[i];
			UIWidget w = child.GetComponent<UIWidget>();
			Vector2 size = SizeOf(child);
			Vector2 po = w != null ? w.pivotOffset : new Vector2(0f, 1f);
			Vector3 pos = child.localPosition;
			pos.x = x + po.x * size.x;
			pos.y = -y - (1f - po.y) * size.y;
			child.localPosition = pos;
		}
		if (onReposition != null)
		{
			onReposition();
		}
	}

	/// <summary>
	/// Only a UIWidget on the child itself is measured, scaled by the child's local scale, and a
	/// child without one counts as zero size. NGUI's UITable instead measures the bounds of all
	/// widgets under each child.
	/// </summary>
	static Vector2 SizeOf(Transform child)
	{
		UIWidget w = child.GetComponent<UIWidget>();
		if (w == null)
		{
			return Vector2.zero;
		}
		Vector3 s = child.localScale;
		return new Vector2(w.width * s.x, w.height * s.y);
	}
}

public class UIScrollView : MonoBehaviour
{
	public delegate void OnDragNotification();

	public enum Movement
	{
		Horizontal,
		Vertical,
		Unrestricted,
		Custom,
	}

	public enum DragEffect
	{
		None,
		Momentum,
		MomentumAndSpring,
	}

	public Movement movement = Movement.Horizontal;
	public DragEffect dragEffect = DragEffect.MomentumAndSpring;
	public bool restrictWithinPanel = true;
	public bool smoothDragStart = true;
	/// <summary>
	/// This stub never reads this field. In NGUI it slows a drag that pulls the content past the
	/// panel's edges under MomentumAndSpring.
	/// </summary>
	public bool iOSDragEmulation = true;
	public float momentumAmount = 35f;
	public Vector2 customMovement = new Vector2(1f, 0f);
	public UIProgressBar horizontalScrollBar;
	public UIProgressBar verticalScrollBar;
	public OnDragNotification onDragFinished;

	protected Transform mTrans;
	protected UIPanel mPanel;
	protected Plane mPlane;
	protected Vector3 mLastPos;
	protected bool mPressed;
	protected Vector3 mMomentum = Vector3.zero;
	/// <summary>
	/// This stub only ever resets this value, so the mouse wheel does not scroll it. In NGUI,
	/// scroll input builds up here and moves the content.
	/// </summary>
	protected float mScroll;
	protected bool mShouldMove;
	protected int mDragID = -10;
	protected Vector2 mDragStartOffset = Vector2.zero;
	protected bool mDragStarted;

	public UIPanel panel
	{
		get
		{
			if (mPanel == null)
			{
				mPanel = GetComponent<UIPanel>();
			}
			return mPanel;
		}
	}

	public Vector3 currentMomentum
	{
		get { return mMomentum; }
		set
		{
			mMomentum = value;
			mShouldMove = true;
		}
	}

	public bool canMoveHorizontally
	{
		get { return movement == Movement.Horizontal || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.x != 0f); }
	}

	public bool canMoveVertically
	{
		get { return movement == Movement.Vertical || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.y != 0f); }
	}

	public virtual bool shouldMoveVertically
	{
		get
		{
			if (!canMoveVertically || panel == null)
			{
				return false;
			}
			return Mathf.RoundToInt(bounds.size.y - panel.finalClipRegion.w) > 0;
		}
	}

	// The box around every active widget below the scroll view, in the scroll view's own space.
	public virtual Bounds bounds
	{
		// This stub works the box out afresh on every read, whereas NGUI caches the bounds until
		// they are marked as changed.
		get
		{
			Transform t = transform;
			UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
			bool any = false;
			Bounds b = new Bounds(Vector3.zero, Vector3.zero);
			foreach (UIWidget w in widgets)
			{
				if (w == null || !w.enabled)
				{
					continue;
				}
				foreach (Vector3 corner in w.worldCorners)
				{
					Vector3 p = t.InverseTransformPoint(corner);
					if (!any)
					{
						b = new Bounds(p, Vector3.zero);
						any = true;
					}
					else
					{
						b.Encapsulate(p);
					}
				}
			}
			return b;
		}
	}

	protected virtual void Awake()
	{
		mTrans = transform;
		mPanel = GetComponent<UIPanel>();
	}

	public bool RestrictWithinBounds(bool instant)
	{
		return RestrictWithinBounds(instant, true, true);
	}

	// Brings the content back inside the panel: at once, or with a spring for MomentumAndSpring.
	public virtual bool RestrictWithinBounds(bool instant, bool horizontal, bool vertical)
	{
		if (panel == null)
		{
			return false;
		}
		Bounds b = bounds;
		Vector3 constraint = mPanel.CalculateConstrainOffset(b.min, b.max);
		if (!horizontal)
		{
			constraint.x = 0f;
		}
		if (!vertical)
		{
			constraint.y = 0f;
		}
		if (constraint.sqrMagnitude > 0.1f)
		{
			if (!instant && dragEffect == DragEffect.MomentumAndSpring)
			{
				SpringPanel.Begin(mPanel.gameObject, mTrans.localPosition + constraint, 13f);
			}
			else
			{
				MoveRelative(constraint);
				mMomentum = Vector3.zero;
				mScroll = 0f;
			}
			return true;
		}
		return false;
	}

	// Moves the content by 'relative' (in the scroll view's space) and the clip region the other way.
	public virtual void MoveRelative(Vector3 relative)
	{
		if (mTrans == null)
		{
			Awake();
		}
		mTrans.localPosition += relative;
		if (mPanel != null)
		{
			Vector2 co = mPanel.clipOffset;
			co.x -= relative.x;
			co.y -= relative.y;
			mPanel.clipOffset = co;
		}
		UpdatePosition();
	}

	public void MoveAbsolute(Vector3 absolute)
	{
		if (mTrans == null)
		{
			Awake();
		}
		Vector3 a = mTrans.InverseTransformPoint(absolute);
		Vector3 b = mTrans.InverseTransformPoint(Vector3.zero);
		MoveRelative(a - b);
	}

	// Puts the content's top-left corner at the panel's top-left corner.
	public void ResetPosition()
	{
		// NGUI resets to the scroll view's contentPivot, while this stub always uses the top-left.
		SetDragAmount(0f, 0f);
	}

	// x 0..1 from the left edge to the right one, y 0..1 from the top to the bottom.
	public void SetDragAmount(float x, float y)
	{
		if (panel == null)
		{
			return;
		}
		if (mTrans == null)
		{
			Awake();
		}
		Bounds b = bounds;
		if (b.min.x == b.max.x || b.min.y == b.max.y)
		{
			return;
		}
		Vector4 clip = mPanel.finalClipRegion;
		float hx = clip.z * 0.5f;
		float hy = clip.w * 0.5f;
		float left = b.min.x + hx;
		float right = b.max.x - hx;
		float bottom = b.min.y + hy;
		float top = b.max.y - hy;
		if (b.size.x < clip.z)
		{
			right = left;
		}
		if (b.size.y < clip.w)
		{
			bottom = top;
		}
		float ox = Mathf.Lerp(left, right, x);
		float oy = Mathf.Lerp(top, bottom, y);
		Vector3 rel = Vector3.zero;
		if (canMoveHorizontally)
		{
			rel.x = clip.x - ox;
		}
		if (canMoveVertically)
		{
			rel.y = clip.y - oy;
		}
		MoveRelative(rel);
		mMomentum = Vector3.zero;
	}

	// Brings the scroll bars in line with where the content is.
	public void UpdatePosition()
	{
		if (panel == null || (horizontalScrollBar == null && verticalScrollBar == null))
		{
			return;
		}
		Bounds b = bounds;
		Vector4 clip = mPanel.finalClipRegion;
		if (horizontalScrollBar != null)
		{
			float range = b.size.x - clip.z;
			horizontalScrollBar.value = range > 0f ? Mathf.Clamp01((clip.x - clip.z * 0.5f - b.min.x) / range) : 0f;
		}
		if (verticalScrollBar != null)
		{
			float range = b.size.y - clip.w;
			verticalScrollBar.value = range > 0f ? Mathf.Clamp01((b.max.y - (clip.y + clip.w * 0.5f)) / range) : 0f;
		}
	}

	// Touch down starts a drag on the plane of the scroll view; touch up lets momentum and the bounds take over.
	public void Press(bool pressed)
	{
		if (!enabled || !gameObject.activeInHierarchy)
		{
			return;
		}
		if (mTrans == null)
		{
			Awake();
		}
		if (pressed)
		{
			mMomentum = Vector3.zero;
			mScroll = 0f;
			mPressed = true;
			mDragID = -10;
			mDragStarted = false;
			mShouldMove = canMoveHorizontally || canMoveVertically;
			if (!mShouldMove)
			{
				return;
			}
			SpringPanel sp = GetComponent<SpringPanel>();
			if (sp != null)
			{
				sp.enabled = false;
			}
			mPlane = new Plane(mTrans.rotation * Vector3.back, mTrans.position);
			mLastPos = mTrans.position;
			Camera cam = UICamera.currentCamera != null ? UICamera.currentCamera : UICamera.mainCamera;
			if (cam != null && UICamera.currentTouch != null)
			{
				Ray ray = cam.ScreenPointToRay(UICamera.currentTouch.pos);
				float dist;
				if (mPlane.Raycast(ray, out dist))
				{
					mLastPos = ray.GetPoint(dist);
				}
			}
		}
		else
		{
			mPressed = false;
			mDragID = -10;
			if (!mShouldMove)
			{
				return;
			}
			if (restrictWithinPanel && panel != null && mPanel.clipping != UIDrawCall.Clipping.None)
			{
				RestrictWithinBounds(dragEffect == DragEffect.None, canMoveHorizontally, canMoveVertically);
			}
			if (onDragFinished != null)
			{
				onDragFinished();
			}
		}
	}

	// Follows the touch across the plane, along the allowed axes, and builds up momentum.
	public virtual void Drag()
	{
		if (!enabled || !NGUITools.GetActive(gameObject) || !mShouldMove || UICamera.currentTouch == null)
		{
			return;
		}
		if (mDragID == -10)
		{
			mDragID = UICamera.currentTouchID;
		}
		UICamera.currentTouch.clickNotification = UICamera.ClickNotification.BasedOnDelta;
		if (smoothDragStart && !mDragStarted)
		{
			mDragStarted = true;
			mDragStartOffset = UICamera.currentTouch.totalDelta;
		}
		Camera cam = UICamera.currentCamera != null ? UICamera.currentCamera : UICamera.mainCamera;
		if (cam == null)
		{
			return;
		}
		Vector2 screen = smoothDragStart ? UICamera.currentTouch.pos - mDragStartOffset : UICamera.currentTouch.pos;
		Ray ray = cam.ScreenPointToRay(screen);
		float dist;
		if (!mPlane.Raycast(ray, out dist))
		{
			return;
		}
		Vector3 currentPos = ray.GetPoint(dist);
		Vector3 offset = currentPos - mLastPos;
		mLastPos = currentPos;
		if (offset.x != 0f || offset.y != 0f || offset.z != 0f)
		{
			offset = mTrans.InverseTransformDirection(offset);
			if (movement == Movement.Horizontal)
			{
				offset.y = 0f;
				offset.z = 0f;
			}
			else if (movement == Movement.Vertical)
			{
				offset.x = 0f;
				offset.z = 0f;
			}
			else if (movement == Movement.Unrestricted)
			{
				offset.z = 0f;
			}
			else
			{
				offset.Scale(new Vector3(customMovement.x, customMovement.y, 0f));
			}
			offset = mTrans.TransformDirection(offset);
		}
		mMomentum = Vector3.Lerp(mMomentum, mMomentum + offset * (0.01f * momentumAmount), 0.67f);
		MoveAbsolute(offset);
		if (restrictWithinPanel && mPanel != null && mPanel.clipping != UIDrawCall.Clipping.None && dragEffect != DragEffect.MomentumAndSpring)
		{
			RestrictWithinBounds(true, canMoveHorizontally, canMoveVertically);
		}
	}

	// After the touch is let go, momentum carries the content on and dies away; then the content is brought back within the panel.
	void LateUpdate()
	{
		if (mPressed || mTrans == null || !mShouldMove)
		{
			return;
		}
		if (mMomentum.sqrMagnitude > 0.00000001f)
		{
			float ms = Time.unscaledDeltaTime * 1000f;
			float keep = Mathf.Pow(0.991f, ms);
			Vector3 offset = mMomentum * (0.06f * (1f - keep) / 0.009f);
			mMomentum *= keep;
			MoveAbsolute(offset);
			if (restrictWithinPanel && mPanel != null && mPanel.clipping != UIDrawCall.Clipping.None)
			{
				RestrictWithinBounds(false, canMoveHorizontally, canMoveVertically);
			}
			if (mMomentum.sqrMagnitude <= 0.00000001f)
			{
				mMomentum = Vector3.zero;
			}
		}
	}
}

public class UICenterOnChild : MonoBehaviour
{
	public float springStrength = 8f;
	public SpringPanel.OnFinished onFinished;

	UIScrollView mScrollView;
	GameObject mCenteredObject;

	public GameObject centeredObject
	{
		get { return mCenteredObject; }
	}

	void OnEnable()
	{
		Recenter();
	}

	void OnDragFinished()
	{
		if (enabled)
		{
			Recenter();
		}
	}

	bool FindScrollView()
	{
		if (mScrollView == null)
		{
			mScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
			if (mScrollView != null)
			{
				mScrollView.onDragFinished = OnDragFinished;
			}
		}
		return mScrollView != null && mScrollView.panel != null;
	}

	// Centres the child nearest to the middle of the panel.
	public void Recenter()
	{
		if (!FindScrollView())
		{
			return;
		}
		Vector3[] corners = mScrollView.panel.worldCorners;
		Vector3 center = (corners[0] + corners[2]) * 0.5f;
		Transform trans = transform;
		Transform closest = null;
		float min = float.MaxValue;
		for (int i = 0; i < trans.childCount; ++i)
		{
			Transform t = trans.GetChild(i);
			if (!t.gameObject.activeInHierarchy)
			{
				continue;
			}
			float d = (t.position - center).sqrMagnitude;
			if (d < min)
			{
				min = d;
				closest = t;
			}
		}
		CenterOn(closest, center);
	}

	public void CenterOn(Transform target)
	{
		if (!FindScrollView())
		{
			return;
		}
		Vector3[] corners = mScrollView.panel.worldCorners;
		CenterOn(target, (corners[0] + corners[2]) * 0.5f);
	}

	void CenterOn(Transform target, Vector3 panelCenter)
	{
		if (target == null)
		{
			mCenteredObject = null;
			return;
		}
		Transform panelTrans = mScrollView.panel.cachedTransform;
		mCenteredObject = target.gameObject;
		Vector3 localOffset = panelTrans.InverseTransformPoint(target.position) - panelTrans.InverseTransformPoint(panelCenter);
		if (!mScrollView.canMoveHorizontally)
		{
			localOffset.x = 0f;
		}
		if (!mScrollView.canMoveVertically)
		{
			localOffset.y = 0f;
		}
		localOffset.z = 0f;
		mScrollView.currentMomentum = Vector3.zero;
		SpringPanel.Begin(mScrollView.panel.cachedGameObject, panelTrans.localPosition - localOffset, springStrength).onFinished = onFinished;
	}
}
