using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
[RequireComponent (typeof (LineRenderer))]
public class BezierRenderer : MonoBehaviour 
{
    //Controls the smoothness of the curve.
    [Range(0,1)]
    public float bezierInterpolateScale = 0.25f;

    //All control points of the curve.
    public List<Vector3> bezierPoints;

    //Not intended to be edited.
    private List<Vector3> points = new List<Vector3>();

    //Used to decide if we must re-render the bezier curve.
    private float lastScrollPosition = -99999;
    private LineRenderer lineRenderer;

    //Used to display curve in side scroll view correctly.
    UIPanel parentScrollPanel;
    LevelMapScreen levelMapScreen;



    //Set up LineRenderer, the parent scroll panel and the levelmap screen
    void Start ()
    {
        lineRenderer = GetComponent<LineRenderer>();
        parentScrollPanel = NGUITools.FindInParents<UIPanel>( gameObject );
        levelMapScreen = NGUITools.FindInParents<LevelMapScreen>( gameObject );
    }

    //Visible control points just means to only display the control points in the side scroll view.
    public void SetupVisibleControlPoints()
    {
        if(bezierPoints == null) return;

        points.Clear();
        // verticalDistance is the spacing between level points and is used as a divisor below, so
        // it must be non-zero.
        float spacePerLevel = levelMapScreen.verticalDistance;

        float ypos = parentScrollPanel.clipOffset.y;
        float bottom = 0.5f * parentScrollPanel.baseClipRegion.w;


        // Start two spacings below the panel's bottom edge, as a margin, and never below index 0.
        // Example: clipOffset.y 1000, clip height 800, spacing 100 gives floor(600 / 100) - 2 = 4.
        int firstPointVisible  = Mathf.FloorToInt((ypos - bottom) / spacePerLevel) - 2;
        firstPointVisible = Mathf.Max(firstPointVisible, 0);


        // One point per spacing that fits in the clip height, plus 6 spare. Example: 800 / 100 + 6
        // = 14, capped at the number of control points.
        int numPointsVisible = Mathf.FloorToInt(parentScrollPanel.baseClipRegion.w / spacePerLevel ) + 6;
        numPointsVisible = Mathf.Min(numPointsVisible, bezierPoints.Count);

        for(int i = firstPointVisible ; i < firstPointVisible + numPointsVisible && i < bezierPoints.Count ; i ++)
        {
            points.Add(bezierPoints[i]);
        }
    }


    //If we have scrolled we have to clear the list and update the control point list.
	void Update ()
    {
        // The sentinel differs from any real offset, so the first Update always renders. Exact
        // comparison is enough because only a change matters.
        if(lastScrollPosition != parentScrollPanel.clipOffset.y )
        {
            lastScrollPosition = parentScrollPanel.clipOffset.y;
            SetupVisibleControlPoints();
            Render();
        }
	}

    //Render the curve.
    private void Render()
    {
        BezierInterpolate();
    }

    //Use the BezierPath class to interpolate the control points.
    private void BezierInterpolate()
    {
        BezierPath bezierPath = new BezierPath();
        bezierPath.Interpolate(points, bezierInterpolateScale); 

        List<Vector3> drawingPoints = bezierPath.GetDrawingPoints2();
        
        SetLinePoints(drawingPoints);
    }


    //Set the points in the vector array in the LineRenderer component. This handles expanding the array when we need.
    private void SetLinePoints(List<Vector3> drawingPoints)
    {        
        // Set the count first: SetPosition only accepts indices below positionCount, and a smaller
        // count drops stale points.
        lineRenderer.positionCount = drawingPoints.Count;
        
        for (int i = 0; i < drawingPoints.Count; i++) 
        {
            lineRenderer.SetPosition(i, drawingPoints[i]);
        }
    }
}
