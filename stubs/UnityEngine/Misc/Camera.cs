// Stand-in for Unity's engine (UnityEngine.Camera): stores its settings and maps screen, viewport and world points with a plain projection; draws nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum RenderingPath
	{
		UsePlayerSettings = -1,
		VertexLit = 0,
		Forward = 1,
		DeferredLighting = 2,
		DeferredShading = 3
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f;
		public float depth;
		public int cullingMask = -1;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public RenderingPath renderingPath = RenderingPath.UsePlayerSettings;

		// The first enabled camera tagged "MainCamera".
		public static Camera main
		{
			get
			{
				GameObject[] tagged = GameObject.FindGameObjectsWithTag("MainCamera");
				if (tagged == null)
				{
					return null;
				}
				foreach (GameObject go in tagged)
				{
					if (go == null || !go.activeInHierarchy)
					{
						continue;
					}
					Camera cam = go.GetComponent<Camera>();
					if (cam != null && cam.enabled)
					{
						return cam;
					}
				}
				return null;
			}
		}

		// Enabled cameras in active objects, by depth.
		public static Camera[] allCameras
		{
			get
			{
				List<Camera> list = new List<Camera>();
				Object[] found = FindObjectsOfType(typeof(Camera));
				if (found != null)
				{
					foreach (Object o in found)
					{
						Camera cam = o as Camera;
						if (cam != null && cam.enabled && cam.gameObject != null && cam.gameObject.activeInHierarchy)
						{
							list.Add(cam);
						}
					}
				}
				list.Sort((a, b) => a.depth.CompareTo(b.depth));
				return list.ToArray();
			}
		}

		public int pixelWidth
		{
			get { return Math.Max(1, (int)(Screen.width * rect.width)); }
		}

		public int pixelHeight
		{
			get { return Math.Max(1, (int)(Screen.height * rect.height)); }
		}

		public Rect pixelRect
		{
			get { return new Rect(Screen.width * rect.x, Screen.height * rect.y, pixelWidth, pixelHeight); }
		}

		public float aspect
		{
			get { return (float)pixelWidth / pixelHeight; }
		}

		// Half the view's height at distance z in front of the camera.
		float HalfHeight(float z)
		{
			return orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float h = HalfHeight(position.z);
			Vector3 local = new Vector3((position.x * 2f - 1f) * h * aspect, (position.y * 2f - 1f) * h, position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = HalfHeight(local.z);
			if (h == 0f)
			{
				return new Vector3(0.5f, 0.5f, local.z);
			}
			return new Vector3(local.x / (h * aspect) * 0.5f + 0.5f, local.y / h * 0.5f + 0.5f, local.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect p = pixelRect;
			return new Vector3((position.x - p.x) / p.width, (position.y - p.y) / p.height, position.z);
		}

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect p = pixelRect;
			return new Vector3(p.x + position.x * p.width, p.y + position.y * p.height, position.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(ScreenToViewportPoint(position));
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return ViewportToScreenPoint(WorldToViewportPoint(position));
		}

		public Ray ViewportPointToRay(Vector3 position)
		{
			if (orthographic)
			{
				Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
				return new Ray(origin, transform.rotation * Vector3.forward);
			}
			Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			return new Ray(near, near - transform.position);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return ViewportPointToRay(ScreenToViewportPoint(position));
		}
	}
}
