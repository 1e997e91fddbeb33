// Working replacement for NGUI's input (UICamera, UIButton, UIEventTrigger, UIToggle, UIProgressBar, UISlider, UIDragDropItem, UIDragScrollView), written from the game's callers: a touch reaches objects as OnPress/OnDrag/OnClick messages.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public enum ClickNotification
	{
		None,
		Always,
		BasedOnDelta,
	}

	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 delta;
		public Vector2 totalDelta;
		public GameObject current;
		public GameObject pressed;
		public GameObject dragged;
		public bool dragStarted;
		public ClickNotification clickNotification = ClickNotification.Always;
		internal bool down;
	}

	public static BetterList<UICamera> list = new BetterList<UICamera>();
	public static Camera currentCamera;
	public static MouseOrTouch currentTouch;
	public static int currentTouchID = -100;
	public static GameObject hoveredObject;
	public static Vector2 lastTouchPosition = Vector2.zero;

	// Screen pixels a touch moves before it counts as a drag, and before it no longer counts as a click (BasedOnDelta).
	public float dragThreshold = 10f;
	/// <summary>
	/// NGUI keeps separate mouse and touch thresholds, while here the same two values serve both.
	/// </summary>
	public float clickThreshold = 10f;

	static readonly Dictionary<int, MouseOrTouch> mTouches = new Dictionary<int, MouseOrTouch>();
	static readonly MouseOrTouch mMouse = new MouseOrTouch();

	public static Camera mainCamera
	{
		get { return list.size > 0 ? list[0].GetComponent<Camera>() : null; }
	}

	public static int touchCount
	{
		get
		{
			int n = mMouse.down ? 1 : 0;
			foreach (MouseOrTouch t in mTouches.Values)
			{
				if (t.down)
				{
					++n;
				}
			}
			return n;
		}
	}

	public static bool isOverUI
	{
		get
		{
			foreach (MouseOrTouch t in mTouches.Values)
			{
				if (t.down && t.current != null)
				{
					return true;
				}
			}
			if (mMouse.down)
			{
				return mMouse.current != null;
			}
			return hoveredObject != null;
		}
	}

	void OnEnable()
	{
		list.Add(this);
	}

	void OnDisable()
	{
		list.Remove(this);
	}

	// Sends the message to the object (active ones only), as Unity's SendMessage without requiring a receiver.
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go == null || !go.activeInHierarchy)
		{
			return;
		}
		if (obj == null)
		{
			go.SendMessage(funcName, SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
		}
	}

	// Finds the topmost widget with an enabled collider under the screen point; it becomes hoveredObject.
	public static bool Raycast(Vector3 inPos)
	{
		// NGUI casts physics rays from each UICamera's camera against colliders. Here only the
		// first camera is used and each widget's rectangle is tested. A collider only has to be
		// enabled, its shape and size play no part, and a collider without an enabled UIWidget is
		// never hit.
		Camera cam = currentCamera != null ? currentCamera : mainCamera;
		Vector3 world = cam != null ? cam.ScreenToWorldPoint(new Vector3(inPos.x, inPos.y, 0f)) : inPos;
		UIWidget.active.RemoveAll(w => w == null);
		UIWidget best = null;
		int bestPanelDepth = int.MinValue;
		foreach (UIWidget w in UIWidget.active)
		{
			if (w == null || !w.enabled || !w.gameObject.activeInHierarchy || !HasEnabledCollider(w.gameObject))
			{
				continue;
			}
			Vector3 p = w.transform.InverseTransformPoint(world);
			Vector4 r = w.localRect;
			if (p.x < r.x || p.x > r.z || p.y < r.y || p.y > r.w)
			{
				continue;
			}
			UIPanel panel = NGUITools.FindInParents<UIPanel>(w.gameObject);
			if (panel != null && !panel.ContainsWorldPoint(world))
			{
				continue;
			}
			int panelDepth = panel != null ? panel.depth : 0;
			if (best == null || panelDepth > bestPanelDepth || (panelDepth == bestPanelDepth && w.depth >= best.depth))
			{
				best = w;
				bestPanelDepth = panelDepth;
			}
		}
		hoveredObject = best != null ? best.gameObject : null;
		return best != null;
	}

	static bool HasEnabledCollider(GameObject go)
	{
		Collider c = go.GetComponent<Collider>();
		if (c != null && c.enabled)
		{
			return true;
		}
		Collider2D c2 = go.GetComponent<Collider2D>();
		return c2 != null && c2.enabled;
	}

	// The first UICamera reads the input each frame and sends the messages.
	void Update()
	{
		for (int i = list.size - 1; i >= 0; --i)
		{
			if (list[i] == null)
			{
				list.RemoveAt(i);
			}
		}
		if (list.size == 0 || list[0] != this)
		{
			return;
		}
		Camera prevCamera = currentCamera;
		currentCamera = GetComponent<Camera>();

		if (Input.touchCount > 0)
		{
			for (int i = 0; i < Input.touchCount; ++i)
			{
				Touch touch = Input.GetTouch(i);
				MouseOrTouch t;
				if (!mTouches.TryGetValue(touch.fingerId, out t))
				{
					t = new MouseOrTouch();
					mTouches[touch.fingerId] = t;
				}
				bool pressed = touch.phase == TouchPhase.Began;
				bool released = touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;
				t.delta = pressed ? Vector2.zero : touch.position - t.pos;
				t.pos = touch.position;
				ProcessTouch(t, touch.fingerId, pressed, released);
				if (released)
				{
					mTouches.Remove(touch.fingerId);
				}
			}
		}
		else
		{
			// Only the left button is read, while NGUI also sends events for the right and middle
			// buttons.
			bool pressed = Input.GetMouseButtonDown(0);
			bool released = Input.GetMouseButtonUp(0);
			Vector2 pos = Input.mousePosition;
			mMouse.delta = pressed ? Vector2.zero : pos - mMouse.pos;
			mMouse.pos = pos;
			if (pressed || released || mMouse.down)
			{
				ProcessTouch(mMouse, -1, pressed, released);
			}
			else
			{
				lastTouchPosition = pos;
				Raycast(pos);
			}
		}
		currentCamera = prevCamera;
	}

	/// <summary>
	/// Only OnPress, OnDragStart, OnDrag, OnDragEnd, OnDrop and OnClick are sent; NGUI's OnHover,
	/// OnSelect, OnDoubleClick, OnScroll and OnTooltip never come from this stub.
	/// </summary>
	void ProcessTouch(MouseOrTouch t, int id, bool pressed, bool released)
	{
		currentTouch = t;
		currentTouchID = id;
		lastTouchPosition = t.pos;

		if (pressed)
		{
			Raycast(t.pos);
			t.down = true;
			t.current = hoveredObject;
			t.pressed = hoveredObject;
			t.dragged = hoveredObject;
			t.totalDelta = Vector2.zero;
			t.dragStarted = false;
			t.clickNotification = ClickNotification.Always;
			Notify(t.pressed, "OnPress", true);
		}
		else if (t.down && t.delta != Vector2.zero)
		{
			t.totalDelta += t.delta;
			Raycast(t.pos);
			t.current = hoveredObject;
			if (t.clickNotification == ClickNotification.BasedOnDelta && t.totalDelta.magnitude > clickThreshold)
			{
				t.clickNotification = ClickNotification.None;
			}
			if (!t.dragStarted && t.totalDelta.magnitude > dragThreshold)
			{
				t.dragStarted = true;
				Notify(t.dragged, "OnDragStart", null);
			}
			if (t.dragStarted)
			{
				Notify(t.dragged, "OnDrag", t.delta);
			}
		}

		if (released)
		{
			Raycast(t.pos);
			t.current = hoveredObject;
			t.down = false;
			Notify(t.pressed, "OnPress", false);
			if (t.dragStarted)
			{
				Notify(t.dragged, "OnDragEnd", null);
				Notify(t.current, "OnDrop", t.dragged);
			}
			if (t.pressed != null && t.pressed == t.current && t.clickNotification != ClickNotification.None)
			{
				Notify(t.pressed, "OnClick", null);
			}
			t.pressed = null;
			t.dragged = null;
			t.dragStarted = false;
		}
		currentTouch = null;
		currentTouchID = -100;
	}
}

/// <summary>
/// No colour or sprite change marks the hover, press or disabled states here, unlike NGUI's
/// UIButton, and isEnabled only switches the collider or the component.
/// </summary>
public class UIButton : MonoBehaviour
{
	public static UIButton current;

	public GameObject tweenTarget;
	public List<EventDelegate> onClick = new List<EventDelegate>();

	string mNormalSprite;

	// Enabled when the component is and its collider (if any) is.
	public bool isEnabled
	{
		get
		{
			if (!enabled)
			{
				return false;
			}
			Collider c = GetComponent<Collider>();
			if (c != null)
			{
				return c.enabled;
			}
			Collider2D c2 = GetComponent<Collider2D>();
			return c2 == null || c2.enabled;
		}
		set
		{
			Collider c = GetComponent<Collider>();
			Collider2D c2 = GetComponent<Collider2D>();
			if (c != null)
			{
				c.enabled = value;
			}
			else if (c2 != null)
			{
				c2.enabled = value;
			}
			else
			{
				enabled = value;
			}
		}
	}

	// The sprite shown in the normal state; setting it shows it on the target's sprite.
	public string normalSprite
	{
		get
		{
			if (mNormalSprite == null)
			{
				UISprite sprite = TargetSprite();
				mNormalSprite = sprite != null ? sprite.spriteName : null;
			}
			return mNormalSprite;
		}
		set
		{
			mNormalSprite = value;
			UISprite sprite = TargetSprite();
			if (sprite != null)
			{
				sprite.spriteName = value;
			}
		}
	}

	UISprite TargetSprite()
	{
		GameObject go = tweenTarget != null ? tweenTarget : gameObject;
		return go.GetComponent<UISprite>();
	}

	void OnClick()
	{
		if (current == null && isEnabled)
		{
			current = this;
			try
			{
				EventDelegate.Execute(onClick);
			}
			finally
			{
				current = null;
			}
		}
	}
}

public class UIEventTrigger : MonoBehaviour
{
	public static UIEventTrigger current;

	/// <summary>
	/// Only press, release and click lists exist, while NGUI's trigger also has hover, select, drag
	/// and drop lists.
	/// </summary>
	public List<EventDelegate> onPress = new List<EventDelegate>();
	public List<EventDelegate> onRelease = new List<EventDelegate>();
	public List<EventDelegate> onClick = new List<EventDelegate>();

	void Run(List<EventDelegate> list)
	{
		if (current != null || !enabled)
		{
			return;
		}
		current = this;
		try
		{
			EventDelegate.Execute(list);
		}
		finally
		{
			current = null;
		}
	}

	void OnPress(bool pressed)
	{
		Run(pressed ? onPress : onRelease);
	}

	void OnClick()
	{
		Run(onClick);
	}
}

public class UIToggle : MonoBehaviour
{
	public static UIToggle current;
	static readonly List<UIToggle> mList = new List<UIToggle>();

	// Toggles of the same non-zero group are radio buttons: turning one on turns the others off.
	public int group;
	public UIWidget activeSprite;
	public bool startsActive;
	public bool optionCanBeNone;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	bool mIsActive;
	bool mStarted;

	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set
		{
			if (!mStarted)
			{
				startsActive = value;
			}
			else if (group == 0 || value || optionCanBeNone || !mIsActive)
			{
				Set(value);
			}
		}
	}

	void OnEnable()
	{
		mList.Add(this);
	}

	void OnDisable()
	{
		mList.Remove(this);
	}

	void Start()
	{
		if (mStarted)
		{
			return;
		}
		mStarted = true;
		mIsActive = !startsActive;
		Set(startsActive);
	}

	void OnClick()
	{
		if (enabled)
		{
			value = !value;
		}
	}

	void Set(bool state)
	{
		if (!mStarted)
		{
			Start();
		}
		if (mIsActive == state)
		{
			return;
		}
		if (state && group != 0)
		{
			foreach (UIToggle other in mList.ToArray())
			{
				if (other != this && other.group == group && other.mStarted)
				{
					other.Set(false);
				}
			}
		}
		mIsActive = state;
		if (activeSprite != null)
		{
			// The check sprite shows or hides at once, whereas NGUI fades it unless the toggle is
			// set to tween instantly.
			activeSprite.alpha = state ? 1f : 0f;
		}
		UIToggle prev = current;
		current = this;
		try
		{
			EventDelegate.Execute(onChange);
		}
		finally
		{
			current = prev;
		}
	}
}

public class UIProgressBar : MonoBehaviour
{
	public delegate void OnDragFinished();

	public static UIProgressBar current;

	public UIWidget foregroundWidget;
	public int numberOfSteps;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	/// <summary>
	/// This is never called here, while NGUI's slider calls it when a press on the slider ends.
	/// </summary>
	public OnDragFinished onDragFinished;

	float mValue = 1f;

	// 0..1, snapped to the steps when there are some; the foreground sprite fills to it.
	public float value
	{
		get
		{
			if (numberOfSteps > 1)
			{
				return Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1);
			}
			return mValue;
		}
		set
		{
			float before = this.value;
			mValue = Mathf.Clamp01(value);
			float after = this.value;
			// Only fillAmount is set, whatever the sprite's type. NGUI instead resizes the drawn
			// region of a sprite that isn't filled, follows a fill direction and moves a thumb,
			// and none of that happens here.
			UIBasicSprite sprite = foregroundWidget as UIBasicSprite;
			if (sprite != null)
			{
				sprite.fillAmount = after;
			}
			if (before != after)
			{
				UIProgressBar prev = current;
				current = this;
				try
				{
					EventDelegate.Execute(onChange);
				}
				finally
				{
					current = prev;
				}
			}
		}
	}
}

public class UISlider : UIProgressBar
{
	// A press or drag on the slider's bar (its own widget, with the collider) sets the value at the touch's place along it.
	void OnPress(bool pressed)
	{
		if (pressed)
		{
			SetFromTouch();
		}
	}

	void OnDrag(Vector2 delta)
	{
		SetFromTouch();
	}

	void SetFromTouch()
	{
		UIWidget bar = GetComponent<UIWidget>();
		Camera cam = UICamera.currentCamera != null ? UICamera.currentCamera : UICamera.mainCamera;
		if (bar != null && cam != null)
		{
			Vector3 p = transform.InverseTransformPoint(cam.ScreenToWorldPoint(new Vector3(UICamera.lastTouchPosition.x, UICamera.lastTouchPosition.y, 0f)));
			Vector4 r = bar.localRect;
			// The value is always read left to right along the bar's width, while NGUI also
			// handles the other fill directions.
			value = (p.x - r.x) / (r.z - r.x);
		}
	}
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;

	void Start()
	{
		if (scrollView == null)
		{
			scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
		}
	}

	void OnPress(bool pressed)
	{
		if (enabled && scrollView != null && scrollView.enabled)
		{
			scrollView.Press(pressed);
		}
	}

	void OnDrag(Vector2 delta)
	{
		if (enabled && scrollView != null && scrollView.enabled)
		{
			scrollView.Drag();
		}
	}
}

public class UIDragDropContainer : MonoBehaviour
{
	public Transform reparentTarget;
}

// Lifecycle: OnDragStart -> StartDragging -> OnDragDropStart; OnDrag -> OnDragDropMove; release -> StopDragging -> OnDragDropRelease -> OnDragDropEnd.
public class UIDragDropItem : MonoBehaviour
{
	public bool cloneOnDrag;

	protected Transform mTrans;
	protected Transform mParent;
	protected Collider mCollider;
	protected Collider2D mCollider2D;
	protected UIButton mButton;
	protected UIDragScrollView mDragScrollView;
	protected UIGrid mGrid;
	protected UITable mTable;
	protected UICamera.MouseOrTouch mTouch;
	protected bool mPressed;
	protected bool mDragging;

	protected virtual void Start()
	{
		mTrans = transform;
		mCollider = GetComponent<Collider>();
		mCollider2D = GetComponent<Collider2D>();
		mButton = GetComponent<UIButton>();
		mDragScrollView = GetComponent<UIDragScrollView>();
	}

	/// <summary>
	/// The body is empty here, while NGUI's item uses Update to start a drag after a press-and-hold
	/// delay.
	/// </summary>
	protected virtual void Update()
	{
	}

	protected virtual void OnPress(bool isPressed)
	{
		if (isPressed)
		{
			mTouch = UICamera.currentTouch;
			mPressed = true;
		}
		else
		{
			mPressed = false;
			StopDragging(UICamera.hoveredObject);
		}
	}

	protected virtual void OnDragStart()
	{
		if (!enabled || mTouch == null || mTouch != UICamera.currentTouch)
		{
			return;
		}
		StartDragging();
	}

	protected virtual void OnDrag(Vector2 delta)
	{
		if (!mDragging || !enabled || mTouch != UICamera.currentTouch)
		{
			return;
		}
		OnDragDropMove(delta * PixelSizeAdjustment());
	}

	protected virtual void OnDragEnd()
	{
		if (!enabled || mTouch != UICamera.currentTouch)
		{
			return;
		}
		StopDragging(UICamera.hoveredObject);
	}

	float PixelSizeAdjustment()
	{
		UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);
		return root != null && Screen.height > 0 ? (float)root.manualHeight / Screen.height : 1f;
	}

	// Without cloneOnDrag the item itself is dragged; with it, a copy is made beside it and the touch moves to the copy.
	protected virtual void StartDragging()
	{
		if (mDragging)
		{
			return;
		}
		if (cloneOnDrag)
		{
			mPressed = false;
			GameObject clone = NGUITools.AddChild(transform.parent != null ? transform.parent.gameObject : null, gameObject);
			clone.transform.localPosition = transform.localPosition;
			clone.transform.localRotation = transform.localRotation;
			clone.transform.localScale = transform.localScale;

			UIDragDropItem item = clone.GetComponent<UIDragDropItem>();
			if (item != null)
			{
				item.mTouch = mTouch;
				item.mPressed = true;
				item.mDragging = true;
				item.Start();
				item.OnDragDropStart();
			}
			if (UICamera.currentTouch == null)
			{
				UICamera.currentTouch = mTouch;
			}
			mTouch = null;
			if (UICamera.currentTouch != null)
			{
				UICamera.currentTouch.pressed = clone;
				UICamera.currentTouch.dragged = clone;
			}
			mDragging = false;
		}
		else
		{
			mDragging = true;
			OnDragDropStart();
		}
	}

	protected void StopDragging(GameObject go)
	{
		if (mDragging)
		{
			mDragging = false;
			OnDragDropRelease(go);
		}
	}

	protected virtual void OnDragDropStart()
	{
		if (mDragScrollView != null)
		{
			mDragScrollView.enabled = false;
		}
		if (mButton != null)
		{
			mButton.isEnabled = false;
		}
		else if (mCollider != null)
		{
			mCollider.enabled = false;
		}
		else if (mCollider2D != null)
		{
			mCollider2D.enabled = false;
		}
		// The item keeps its parent while it is dragged, whereas NGUI moves it under the
		// UIDragDropRoot when one exists.
		mParent = mTrans.parent;
		mGrid = NGUITools.FindInParents<UIGrid>(mParent);
		mTable = NGUITools.FindInParents<UITable>(mParent);
		if (mTable != null)
		{
			mTable.repositionNow = true;
		}
		if (mGrid != null)
		{
			mGrid.repositionNow = true;
		}
	}

	protected virtual void OnDragDropMove(Vector2 delta)
	{
		mTrans.localPosition += (Vector3)delta;
	}

	protected virtual void OnDragDropRelease(GameObject surface)
	{
		if (!cloneOnDrag)
		{
			if (mButton != null)
			{
				mButton.isEnabled = true;
			}
			else if (mCollider != null)
			{
				mCollider.enabled = true;
			}
			else if (mCollider2D != null)
			{
				mCollider2D.enabled = true;
			}

			UIDragDropContainer container = surface != null ? NGUITools.FindInParents<UIDragDropContainer>(surface) : null;
			if (container != null)
			{
				mTrans.parent = container.reparentTarget != null ? container.reparentTarget : container.transform;
				Vector3 pos = mTrans.localPosition;
				pos.z = 0f;
				mTrans.localPosition = pos;
			}
			else
			{
				mTrans.parent = mParent;
			}
			mParent = mTrans.parent;
			mGrid = NGUITools.FindInParents<UIGrid>(mParent);
			mTable = NGUITools.FindInParents<UITable>(mParent);
			if (mDragScrollView != null)
			{
				StartCoroutine(EnableDragScrollView());
			}
			NGUITools.MarkParentAsChanged(gameObject);
			if (mTable != null)
			{
				mTable.repositionNow = true;
			}
			if (mGrid != null)
			{
				mGrid.repositionNow = true;
			}
			OnDragDropEnd();
		}
		else
		{
			OnDragDropEnd();
			NGUITools.Destroy(gameObject);
		}
	}

	protected virtual void OnDragDropEnd()
	{
	}

	protected IEnumerator EnableDragScrollView()
	{
		yield return new WaitForEndOfFrame();
		if (mDragScrollView != null)
		{
			mDragScrollView.enabled = true;
		}
	}
}

public class UICursor : MonoBehaviour
{
	// Nothing is drawn, so there is no cursor sprite to put back.
	public static void Clear()
	{
	}
}

public class UITooltip : MonoBehaviour
{
	static UITooltip mInstance;

	public UILabel text;

	void Awake()
	{
		mInstance = this;
	}

	// Shows the text in the tooltip's label, or hides the label for no text.
	public static void Show(string tooltipText)
	{
		// NGUI fades the tooltip in and places it by the cursor, while here the label only turns
		// on or off where it stands.
		if (mInstance == null || mInstance.text == null)
		{
			return;
		}
		mInstance.text.text = tooltipText ?? "";
		NGUITools.SetActive(mInstance.text.gameObject, !string.IsNullOrEmpty(tooltipText));
	}
}
