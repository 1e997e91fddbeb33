/*
 * Extends the scroll view so that, with iOS drag emulation and a momentum-and-spring effect, drag
 * movement is damped by Friction rather than followed one-for-one. Drag projects the touch onto
 * the panel plane, limits the step to the allowed axes, adds it to momentum, and then moves the
 * content either directly or damped. RestrictWithinBounds measures how far the content lies
 * outside the panel, then either snaps it back and clears momentum or springs it back.
 */
using UnityEngine;

public class UIScrollViewWithFriction : UIScrollView
{
    public float Friction = 10.0f;

    public override void Drag ()
    {
        if (enabled && NGUITools.GetActive(gameObject) && mShouldMove)
        {
            if (mDragID == -10) mDragID = UICamera.currentTouchID;
            UICamera.currentTouch.clickNotification = UICamera.ClickNotification.BasedOnDelta;

            // Prevents the drag "jump".
            if (smoothDragStart && !mDragStarted)
            {
                mDragStarted = true;
                // The travel so far is stored and subtracted from later touch positions, so the
                // content follows from where the drag began instead of jumping by that distance.
                mDragStartOffset = UICamera.currentTouch.totalDelta;
            }

            Ray ray = smoothDragStart ? UICamera.currentCamera.ScreenPointToRay(UICamera.currentTouch.pos - mDragStartOffset) : UICamera.currentCamera.ScreenPointToRay(UICamera.currentTouch.pos);
            float dist = 0f;

            if (mPlane.Raycast(ray, out dist))
            {
                Vector3 currentPos = ray.GetPoint(dist);
                Vector3 offset = currentPos - mLastPos;
                mLastPos = currentPos;

                if (offset.x != 0f || offset.y != 0f || offset.z != 0f)
                {
                    // Axes are zeroed in local space and the step goes back to world space below,
                    // so a rotated view is limited along its own axes.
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
                        offset.Scale(customMovement);
                    }

                    offset = mTrans.TransformDirection(offset);
                }

                // Lerp(a, a + b, 0.67) is a + 0.67b: with momentumAmount 35, a 2-unit step adds 2
                // × 0.35 × 0.67 ≈ 0.47 to momentum.
                mMomentum = Vector3.Lerp(mMomentum, mMomentum + offset * (0.01f * momentumAmount), 0.67f);

                // Move the scroll view
                if (!iOSDragEmulation || dragEffect != DragEffect.MomentumAndSpring)
                {
                    MoveAbsolute(offset);
                }
                else
                {
                    Vector3 constraint = mPanel.CalculateConstrainOffset(bounds.min, bounds.max);

                    if (!shouldMoveVertically)
                    {
                        // With Friction 10 and a clipOffset length of 50, both step and momentum
                        // scale by 0.2. Lengths of 10 or less clamp to 1, including 0, whose
                        // division gives infinity.
                        float factor = Mathf.Clamp01(1f / mPanel.clipOffset.magnitude * Friction);
                        MoveAbsolute(offset * factor);
                        mMomentum *= factor;
                    }
                    else
                    {
                        // Damping applies only to an overshoot beyond one unit: 40 units out with
                        // Friction 10, the content moves a quarter of the finger's motion.
                        if (constraint.magnitude > 1f)
                        {
                            float factor = Mathf.Clamp01(1f / constraint.magnitude * Friction);
                            MoveAbsolute(offset * factor);
                            mMomentum *= factor;
                        }
                        else
                        {
                            MoveAbsolute(offset);
                        }
                    }
                }
                
                // Restrict the content within bounds
                if (restrictWithinPanel && mPanel.clipping != UIDrawCall.Clipping.None &&
                        dragEffect != DragEffect.MomentumAndSpring)
                {
                    // With MomentumAndSpring nothing clamps the content during the drag, so it can
                    // be pulled past its edges.
                    RestrictWithinBounds(true, canMoveHorizontally, canMoveVertically);
                }
            }
        }
    }

    public override bool RestrictWithinBounds (bool instant, bool horizontal, bool vertical)
    {
        Bounds b = bounds;
        Vector3 constraint = mPanel.CalculateConstrainOffset(b.min, b.max);
        if (!horizontal) constraint.x = 0f;
        if (!vertical) constraint.y = 0f;

        if (!instant && dragEffect == DragEffect.MomentumAndSpring && !shouldMoveVertically)
        {
           SpringPanel.Begin(mPanel.gameObject, Vector3.zero, 13f);   
        }
        
        // A squared overshoot of 0.1 or less counts as in bounds: nothing moves and false is
        // returned.
        if (constraint.sqrMagnitude > 0.1f)
        {
            if (!instant && dragEffect == DragEffect.MomentumAndSpring)
            {
                Vector3 pos = mTrans.localPosition + constraint;
                SpringPanel.Begin(mPanel.gameObject, pos, 13f);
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
}
