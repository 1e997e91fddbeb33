// Stand-in for Unity's engine (renderers, materials, shaders, lights, quality settings): stores what the code sets; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

		// Every shader name is taken as part of the build: the same name gives the same Shader.
		public static Shader Find(string name)
		{
			if (name == null)
			{
				return null;
			}
			Shader s;
			// Unity's Shader.Find returns null for a name with no shader in the build; here any
			// non-null name gets a Shader, made on first request and then cached.
			if (!found.TryGetValue(name, out s) || s == null)
			{
				s = new Shader();
				s.name = name;
				found[name] = s;
			}
			return s;
		}

		internal static void ResetState()
		{
			found.Clear();
		}
	}

	public class Material : Object
	{
		[NonSerialized] Dictionary<string, object> propertyValues;

		Dictionary<string, object> properties
		{
			get { return propertyValues ?? (propertyValues = new Dictionary<string, object>()); }
			set { propertyValues = value; }
		}

		public Shader shader;
		public int renderQueue = -1;
		public Vector2 mainTextureOffset;
		public Vector2 mainTextureScale = new Vector2(1f, 1f);

		public Material(Shader shader)
		{
			this.shader = shader;
			name = "";
		}

		public Material(Material source)
		{
			shader = source.shader;
			renderQueue = source.renderQueue;
			mainTextureOffset = source.mainTextureOffset;
			mainTextureScale = source.mainTextureScale;
			properties = new Dictionary<string, object>(source.properties);
			name = source.name;
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		T Get<T>(string name, T fallback)
		{
			object v;
			if (properties.TryGetValue(name, out v) && v is T)
			{
				return (T)v;
			}
			return fallback;
		}

		public bool HasProperty(string name)
		{
			// True only for names that a Set call has stored on this material, whereas in Unity
			// the answer comes from the properties the shader declares.
			return properties.ContainsKey(name);
		}

		public void SetColor(string name, Color value)
		{
			properties[name] = value;
		}

		public Color GetColor(string name)
		{
			return Get(name, Color.white);
		}

		public void SetFloat(string name, float value)
		{
			properties[name] = value;
		}

		public void SetVector(string name, Vector4 value)
		{
			properties[name] = value;
		}

		public void SetTexture(string name, Texture value)
		{
			properties[name] = value;
		}

		public Texture GetTexture(string name)
		{
			return Get<Texture>(name, null);
		}
	}

	public class Renderer : Component
	{
		[NonSerialized] bool hasBounds;
		[NonSerialized] Bounds setBounds;
		[NonSerialized] Material[] instanced;

		public Material[] sharedMaterials = new Material[0];

		public Material sharedMaterial
		{
			get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
			set
			{
				if (sharedMaterials.Length == 0)
				{
					sharedMaterials = new Material[1];
				}
				sharedMaterials[0] = value;
				instanced = null;
			}
		}

		// Like Unity, the first use makes this renderer its own copies of the shared materials.
		public Material[] materials
		{
			get
			{
				if (instanced == null || instanced.Length != sharedMaterials.Length)
				{
					instanced = new Material[sharedMaterials.Length];
					for (int i = 0; i < sharedMaterials.Length; i++)
					{
						Material m = sharedMaterials[i];
						if (m != null)
						{
							Material copy = new Material(m);
							copy.name = m.name + " (Instance)";
							instanced[i] = copy;
						}
					}
					sharedMaterials = (Material[])instanced.Clone();
				}
				return (Material[])instanced.Clone();
			}
			set
			{
				sharedMaterials = value == null ? new Material[0] : (Material[])value.Clone();
				instanced = (Material[])sharedMaterials.Clone();
			}
		}

		public Material material
		{
			get
			{
				Material[] m = materials;
				return m.Length > 0 ? m[0] : null;
			}
			set
			{
				sharedMaterial = value;
				instanced = (Material[])sharedMaterials.Clone();
			}
		}

		// The stand-in has no meshes: unless set, a renderer covers a unit cube at its transform, scaled with it.
		public Bounds bounds
		{
			get { return hasBounds ? setBounds : new Bounds(transform.position, transform.lossyScale); }
			set
			{
				setBounds = value;
				hasBounds = true;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class LineRenderer : Renderer
	{
		[SerializeField] List<Vector3> pointValues;

		List<Vector3> points
		{
			get { return pointValues ?? (pointValues = new List<Vector3>()); }
		}

		public int positionCount
		{
			get { return points.Count; }
			set
			{
				while (points.Count < value)
				{
					points.Add(Vector3.zero);
				}
				if (points.Count > value)
				{
					points.RemoveRange(value, points.Count - value);
				}
			}
		}

		public void SetPosition(int index, Vector3 position)
		{
			points[index] = position;
		}
	}

	public class Light : Behaviour
	{
		public float intensity = 1f;
	}

	public static class QualitySettings
	{
		public static int antiAliasing;

		/// <summary>
		/// The body is empty: unlike Unity, switching levels changes no setting, so antiAliasing
		/// keeps whatever was last assigned to it.
		/// </summary>
		public static void SetQualityLevel(int index)
		{
		}
	}
}
