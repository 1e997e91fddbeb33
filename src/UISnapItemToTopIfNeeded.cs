using UnityEngine;

/// <summary>
/// This script will snap a panel's scrolled contents to the top.
/// Don't forget to add a UIPanel component to this GameObject as well!
/// </summary>

public class UISnapItemToTopIfNeeded : MonoBehaviour {
    /// <summary>
    /// Passed to SpringPanel.Begin; higher values reach the snapped position faster.
    /// </summary>
    public float springStrength = 8.0f;
    /// <summary>
    /// Drag along the scroll axis, in the touch's totalDelta units, needed to step one child
    /// further. 0 turns paging off.
    /// </summary>
    public float nextPageThreshold;
    public SpringPanel.OnFinished onFinished;

    UIScrollView mScrollView;
    GameObject mObjectOnTop;

    /// <summary>
    /// The object currently snapped to the top.
    /// </summary>

    public GameObject ObjectOnTop { get { return mObjectOnTop; } }

    /// <summary>
    /// Automatically reposition the items when the panel gets enabled.
    /// </summary>

    void OnEnable() { Recenter(); }

    /// <summary>
    /// Recenter the panel when dragging of the scroll view finishes.
    /// </summary>

    void OnDragFinished() { if (enabled) Recenter(); }

    /// <summary>
    /// Hide negative numbers, as they make no sense.
    /// </summary>

    void OnValidate() { nextPageThreshold = Mathf.Abs(nextPageThreshold); }

    /// <summary>
    /// Snap the child closest to the panel's top into place.
    /// </summary>

    [ContextMenu("Execute")]
    public void Recenter() {
        Transform trans = transform;
        // With no children nothing changes, ObjectOnTop included.
        if (trans.childCount == 0) return;

        // Found once and cached. The drag-finished callbacks are assigned, not added, so they
        // replace any handler already set on the scroll view and its scroll bars.
        if (mScrollView == null) {
            mScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);

            // Disabling stops later drag callbacks from recentering. Enabling the component again
            // retries the lookup through OnEnable.
            if (mScrollView == null) {
                Debug.LogWarning(GetType() + " requires " + typeof(UIScrollView) + " on a parent object in order to work", this);
                enabled = false;
                return;
            } else {
                mScrollView.onDragFinished = OnDragFinished;
                if (mScrollView.horizontalScrollBar != null) mScrollView.horizontalScrollBar.onDragFinished = OnDragFinished;
                if (mScrollView.verticalScrollBar != null) mScrollView.verticalScrollBar.onDragFinished = OnDragFinished;
            }
        }

        if (mScrollView.panel == null || mScrollView.shouldMoveVertically) return;

        // Calculate the panel's top in world coordinates
        Vector3[] corners = mScrollView.panel.worldCorners;
        // NGUI orders worldCorners bottom-left, top-left, top-right, bottom-right, so this is the
        // top-right corner.
        Vector3 panelTop = corners[2];

        // Offset this value by the momentum
        Vector3 gv = panelTop - mScrollView.currentMomentum * (mScrollView.momentumAmount * 0.1f);
        // The target point was shifted by momentum × momentumAmount × 0.1. For example, momentum
        // (0, 10, 0) with momentumAmount 35 shifts it by (0, -35, 0), so a flick picks a child
        // further along. Momentum is then cleared so only the spring moves the panel.
        mScrollView.currentMomentum = Vector3.zero;

        // Determine the child closest to the panel's top
        float min = float.MaxValue;
        Transform closest = null;
        int closestIndex = 0;

        // Squared distance keeps the order without a square root. On a tie the earlier child wins
        // because the test is strict.
        for (int i = 0, imax = trans.childCount; i < imax; ++i) {
            Transform t = trans.GetChild(i);
            float distance = Vector3.SqrMagnitude(t.position - gv);
            if (distance < min) {
                min = distance;
                closest = t;
                closestIndex = i;
            }
        }

        // If we have a threshold set up
        if (nextPageThreshold > 0f && UICamera.currentTouch != null && mObjectOnTop != null && mObjectOnTop.transform == trans.GetChild(0)) {
            // Absolute value of the drag force over the entire drag
            Vector2 drag = UICamera.currentTouch.totalDelta;
            // Paging only runs during a touch and while the first child is the one on top.
            float totalDelta = 0f;

            // Based on the scroll view's movement setting, we base the the delta on one of its components
            switch (mScrollView.movement) {
                case UIScrollView.Movement.Horizontal: totalDelta = drag.x; break;
                case UIScrollView.Movement.Vertical: totalDelta = drag.y; break;
                // Magnitude is never negative, so with other movement settings only the step back
                // to the previous child can happen.
                default: totalDelta = drag.magnitude; break;
            }

            // Beyond the threshold the choice moves one child back for a positive delta or forward
            // for a negative one, never past either end.
            if (totalDelta > nextPageThreshold) // Dragging to the left
            {
                // If not the first item, go to the previous one
                if (closestIndex > 0)
                    closest = trans.GetChild(closestIndex - 1);
            } else if (totalDelta < -nextPageThreshold) // Dragging to the right
            {
                // If not the last item, go to the next one
                if (closestIndex < trans.childCount - 1)
                    closest = trans.GetChild(closestIndex + 1);
            }
        }

        // Ensure that the dragging triggers another panel recalculation
        TopOn(closest, panelTop);
    }

    /// <summary>
    /// A null target, or a missing scroll view or panel, clears ObjectOnTop and starts no spring.
    /// </summary>
    void TopOn(Transform target, Vector3 panelTop) {
        if (target != null && mScrollView != null && mScrollView.panel != null) {
            Transform panelTrans = mScrollView.panel.cachedTransform;
            mObjectOnTop = target.gameObject;

            // Figure out the difference between the chosen child and the panel's top in local coordinates
            Vector3 cp = panelTrans.InverseTransformPoint(target.position);
            Vector3 cc = panelTrans.InverseTransformPoint(panelTop);
            // Offset in panel space. For example, a child at y 40 and a top at y 100 give -60, so
            // the spring target is the current position plus 60 in y.
            Vector3 localOffset = cp - cc;

            // Offset shouldn't occur if blocked
            if (!mScrollView.canMoveHorizontally) localOffset.x = 0f;
            if (!mScrollView.canMoveVertically) localOffset.y = 0f;
            // The snap never changes depth.
            localOffset.z = 0f;

            // Spring back into place
            SpringPanel.Begin(mScrollView.panel.cachedGameObject,
                panelTrans.localPosition - localOffset, springStrength).onFinished = onFinished;
        } else mObjectOnTop = null;
    }

    /// <summary>
    /// Snap or spring to the top on the specified child (instead of trying to determine the closest one).
    /// Works like the panel itself was scrolled to the desired position.
    /// </summary>

    public void TopOn(Transform target) {
        // Only Recenter finds the scroll view, so this does nothing until Recenter has succeeded
        // once.
        if (mScrollView != null && mScrollView.panel != null) {
            Vector3[] corners = mScrollView.panel.worldCorners;
            Vector3 panelTop = corners[2];
            TopOn(target, panelTop);
        }
    }
}
