// Working replacement for the BezierPath helper (global BezierPath), written from its callers (LevelMapScreen, BezierRenderer): a chain of cubic Bezier curves through a list of points.
using System.Collections.Generic;
using UnityEngine;

public class BezierPath
{
	private const int SamplesPerCurve = 10;

	// Curve i uses controlPoints[3i] .. controlPoints[3i + 3]; neighbouring curves share their end points.
	private readonly List<Vector3> controlPoints = new List<Vector3>();

	private int CurveCount
	{
		get
		{
			return (controlPoints.Count - 1) / 3;
		}
	}

	// Builds one curve between each pair of neighbouring points. At each point the curve runs along the line from the
	// point before it to the point after it; the inner control points sit at scale times the segment's length along that line.
	public void Interpolate(List<Vector3> segmentPoints, float scale)
	{
		controlPoints.Clear();
		int count = segmentPoints.Count;
		if (count == 1)
		{
			controlPoints.Add(segmentPoints[0]);
		}
		for (int i = 0; i + 1 < count; i++)
		{
			Vector3 p0 = segmentPoints[i];
			Vector3 p1 = segmentPoints[i + 1];
			Vector3 before = i > 0 ? segmentPoints[i - 1] : p0;
			Vector3 after = i + 2 < count ? segmentPoints[i + 2] : p1;
			float length = (p1 - p0).magnitude * scale;
			if (i == 0)
			{
				controlPoints.Add(p0);
			}
			controlPoints.Add(p0 + (p1 - before).normalized * length);
			controlPoints.Add(p1 - (after - p0).normalized * length);
			controlPoints.Add(p1);
		}
	}

	// The point at t (0..1) along curve curveIndex; an index past either end is taken as the first or last curve.
	public Vector3 CalculateBezierPoint(int curveIndex, float t)
	{
		if (CurveCount == 0)
		{
			return controlPoints.Count > 0 ? controlPoints[0] : Vector3.zero;
		}
		int index = Mathf.Clamp(curveIndex, 0, CurveCount - 1) * 3;
		Vector3 p0 = controlPoints[index];
		Vector3 p1 = controlPoints[index + 1];
		Vector3 p2 = controlPoints[index + 2];
		Vector3 p3 = controlPoints[index + 3];
		float u = 1f - t;
		return p0 * (u * u * u) + p1 * (3f * u * u * t) + p2 * (3f * u * t * t) + p3 * (t * t * t);
	}

	// Points along the whole path for drawing: evenly spaced in t on each curve, ending on the last point.
	public List<Vector3> GetDrawingPoints2()
	{
		List<Vector3> points = new List<Vector3>();
		for (int curve = 0; curve < CurveCount; curve++)
		{
			for (int j = 0; j < SamplesPerCurve; j++)
			{
				points.Add(CalculateBezierPoint(curve, j / (float)SamplesPerCurve));
			}
		}
		if (controlPoints.Count > 0)
		{
			points.Add(controlPoints[controlPoints.Count - 1]);
		}
		return points;
	}
}
