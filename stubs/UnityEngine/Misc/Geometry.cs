// Stand-in for Unity's engine (UnityEngine.Rect/Bounds/Ray/Plane/LayerMask): plain geometry values.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	[Serializable]
	public struct Rect
	{
		float xMinValue;
		float yMinValue;
		float widthValue;
		float heightValue;

		public Rect(float x, float y, float width, float height)
		{
			xMinValue = x;
			yMinValue = y;
			widthValue = width;
			heightValue = height;
		}

		public float x
		{
			get { return xMinValue; }
			set { xMinValue = value; }
		}

		public float y
		{
			get { return yMinValue; }
			set { yMinValue = value; }
		}

		public float width
		{
			get { return widthValue; }
			set { widthValue = value; }
		}

		public float height
		{
			get { return heightValue; }
			set { heightValue = value; }
		}

		public float xMax
		{
			get { return xMinValue + widthValue; }
		}

		public float yMax
		{
			get { return yMinValue + heightValue; }
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
		}
	}

	[Serializable]
	public struct Bounds
	{
		Vector3 centerValue;
		Vector3 extentsValue;

		public Bounds(Vector3 center, Vector3 size)
		{
			centerValue = center;
			extentsValue = size * 0.5f;
		}

		public Vector3 size
		{
			get { return extentsValue * 2f; }
			set { extentsValue = value * 0.5f; }
		}

		public Vector3 min
		{
			get { return centerValue - extentsValue; }
			set { SetMinMax(value, max); }
		}

		public Vector3 max
		{
			get { return centerValue + extentsValue; }
			set { SetMinMax(min, value); }
		}

		public void SetMinMax(Vector3 min, Vector3 max)
		{
			extentsValue = (max - min) * 0.5f;
			centerValue = min + extentsValue;
		}

		public void Encapsulate(Vector3 point)
		{
			SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point));
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "Center: {0}, Extents: {1}", centerValue, extentsValue);
		}
	}

	public struct Ray
	{
		Vector3 originValue;
		Vector3 directionValue;

		public Ray(Vector3 origin, Vector3 direction)
		{
			originValue = origin;
			directionValue = direction.normalized;
		}

		public Vector3 origin
		{
			get { return originValue; }
			set { originValue = value; }
		}

		public Vector3 direction
		{
			get { return directionValue; }
			set { directionValue = value.normalized; }
		}

		public Vector3 GetPoint(float distance)
		{
			return originValue + directionValue * distance;
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "Origin: {0}, Dir: {1}", originValue, directionValue);
		}
	}

	public struct Plane
	{
		Vector3 normalValue;
		float distanceValue;

		public Plane(Vector3 inNormal, Vector3 inPoint)
		{
			normalValue = inNormal.normalized;
			distanceValue = -Vector3.Dot(normalValue, inPoint);
		}

		// Like Unity: enter is the distance along the ray, negative when the plane lies behind it, 0 when parallel.
		public bool Raycast(Ray ray, out float enter)
		{
			float a = Vector3.Dot(ray.direction, normalValue);
			float num = -Vector3.Dot(ray.origin, normalValue) - distanceValue;
			if (Mathf.Approximately(a, 0f))
			{
				enter = 0f;
				return false;
			}
			enter = num / a;
			return enter > 0f;
		}
	}

	[Serializable]
	public struct LayerMask
	{
		static readonly string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };
		static readonly Dictionary<string, int> projectLayers = new Dictionary<string, int>();

		int maskValue;

		public static implicit operator int(LayerMask mask)
		{
			return mask.maskValue;
		}

		public static implicit operator LayerMask(int intVal)
		{
			LayerMask m = new LayerMask();
			m.maskValue = intVal;
			return m;
		}

		// The project's own layers live in its settings, which the stand-in does not have: a name asked for
		// the first time gets the next free user layer (8..31).
		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName))
			{
				return -1;
			}
			int index = Array.IndexOf(builtIn, layerName);
			if (index >= 0)
			{
				return index;
			}
			int layer;
			if (projectLayers.TryGetValue(layerName, out layer))
			{
				return layer;
			}
			// Unlike Unity, which gives -1 for a name the project does not define, each new name
			// takes the next slot: the first gets 8, the second 9, and the twenty-fifth would get
			// 32, so it and any later new name get -1. Names handed out stay until ResetState
			// clears them.
			layer = 8 + projectLayers.Count;
			if (layer > 31)
			{
				return -1;
			}
			projectLayers[layerName] = layer;
			return layer;
		}

		internal static void ResetState()
		{
			projectLayers.Clear();
		}
	}
}
