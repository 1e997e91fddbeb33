using UnityEngine;

/// <summary>
/// A UI container (UIWidget) fitted to the part of the screen that is safe to draw in, inset from
/// a notch or rounded corners: its anchors to the full screen are moved in by the screen's safe
/// area insets. Widgets inside read its size to sit against its edges.
/// </summary>
[RequireComponent(typeof(UIWidget))]
public class SafeArea : MonoBehaviour
{
	private UIWidget widget;
	private Rect fittedArea;
	private int fittedWidth;
	private int fittedHeight;

	void Awake()
	{
		widget = GetComponent<UIWidget>();
	}

	void Start()
	{
		Fit();
	}

	void Update()
	{
		Rect area = Screen.safeArea;
		if (area.x != fittedArea.x || area.y != fittedArea.y || area.width != fittedArea.width || area.height != fittedArea.height ||
			Screen.width != fittedWidth || Screen.height != fittedHeight)
		{
			Fit();
		}
	}

	private void Fit()
	{
		fittedArea = Screen.safeArea;
		fittedWidth = Screen.width;
		fittedHeight = Screen.height;

		if (fittedWidth <= 0 || fittedHeight <= 0)
		{
			return;
		}

		// UI units per screen pixel: the root is manualHeight units high.
		UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);
		float unitsPerPixel = root != null ? (float)root.manualHeight / fittedHeight : 1f;

		widget.leftAnchor.absolute = Mathf.RoundToInt(fittedArea.x * unitsPerPixel);
		widget.rightAnchor.absolute = -Mathf.RoundToInt((fittedWidth - fittedArea.xMax) * unitsPerPixel);
		widget.bottomAnchor.absolute = Mathf.RoundToInt(fittedArea.y * unitsPerPixel);
		widget.topAnchor.absolute = -Mathf.RoundToInt((fittedHeight - fittedArea.yMax) * unitsPerPixel);
		widget.ResetAndUpdateAnchors();
	}

	public Vector2 GetWidgetLocalSize()
	{
		return widget.localSize;
	}
}
