// Stand-in for Unity's engine (UnityEngine.Transform): a plain position/rotation/scale hierarchy kept consistent between world and local values.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space
	{
		World = 0,
		Self = 1
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parentField;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 localPositionField = Vector3.zero;
		Quaternion localRotationField = Quaternion.identity;
		Vector3 localScaleField = Vector3.one;

		internal Transform()
		{
		}

		public Vector3 localPosition
		{
			get { return localPositionField; }
			set { localPositionField = value; }
		}

		public Quaternion localRotation
		{
			get { return localRotationField; }
			set { localRotationField = value; }
		}

		public Vector3 localScale
		{
			get { return localScaleField; }
			set { localScaleField = value; }
		}

		public Vector3 position
		{
			get { return parentField == null ? localPositionField : parentField.TransformPoint(localPositionField); }
			set { localPositionField = parentField == null ? value : parentField.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentField == null ? localRotationField : parentField.rotation * localRotationField; }
			set { localRotationField = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 localEulerAngles
		{
			get { return localRotationField.eulerAngles; }
			set { localRotationField = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale
		{
			get
			{
				if (parentField == null)
				{
					return localScaleField;
				}
				Vector3 p = parentField.lossyScale;
				// The scales are multiplied axis by axis and rotation is ignored, so a rotated
				// parent gives a different value from Unity, whose lossyScale is taken from the
				// world matrix.
				return new Vector3(p.x * localScaleField.x, p.y * localScaleField.y, p.z * localScaleField.z);
			}
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}

		public Vector3 up
		{
			get { return rotation * Vector3.up; }
			set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
		}

		public Vector3 right
		{
			get { return rotation * Vector3.right; }
			set { rotation = Quaternion.FromToRotation(Vector3.right, value); }
		}

		public Transform parent
		{
			get { return parentField; }
			set { SetParent(value, true); }
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.parentField != null)
				{
					t = t.parentField;
				}
				return t;
			}
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if ((object)p == (object)parentField)
			{
				return;
			}
			for (Transform t = p; t != null; t = t.parentField)
			{
				if (t == this)
				{
					Debug.LogError("Can't make " + name + " a child of its own child");
					return;
				}
			}
			Vector3 worldPos = position;
			Quaternion worldRot = rotation;
			Vector3 worldScale = lossyScale;
			if (parentField != null)
			{
				parentField.children.Remove(this);
			}
			parentField = p;
			if (p != null)
			{
				p.children.Add(this);
				EngineHost.SetSceneOfTree(owner, p.owner.sceneData);
			}
			if (worldPositionStays)
			{
				position = worldPos;
				rotation = worldRot;
				if (p == null)
				{
					localScaleField = worldScale;
				}
				else
				{
					Vector3 ps = p.lossyScale;
					localScaleField = new Vector3(Div(worldScale.x, ps.x), Div(worldScale.y, ps.y), Div(worldScale.z, ps.z));
				}
			}
			EngineHost.RefreshActive(owner);
		}

		static float Div(float a, float b)
		{
			return b == 0f ? 0f : a / b;
		}

		internal void DetachFromParent()
		{
			if (parentField != null)
			{
				parentField.children.Remove(this);
				parentField = null;
			}
		}

		internal void SetLocalTRS(Vector3 p, Quaternion r, Vector3 s)
		{
			localPositionField = p;
			localRotationField = r;
			localScaleField = s;
		}

		public Transform GetChild(int index)
		{
			// An index outside the range throws the List's ArgumentOutOfRangeException, while
			// Unity throws a UnityException saying that the Transform child is out of bounds.
			return children[index];
		}

		public Transform Find(string n)
		{
			Transform current = this;
			foreach (string part in n.Split('/'))
			{
				if (part.Length == 0)
				{
					continue;
				}
				Transform next = null;
				if (part == "..")
				{
					next = current.parentField;
				}
				else
				{
					foreach (Transform child in current.children)
					{
						if (child.name == part)
						{
							next = child;
							break;
						}
					}
				}
				if (next == null)
				{
					return null;
				}
				current = next;
			}
			return current;
		}

		public int GetSiblingIndex()
		{
			return parentField == null ? EngineHost.RootIndex(owner) : parentField.children.IndexOf(this);
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 scaled = new Vector3(p.x * localScaleField.x, p.y * localScaleField.y, p.z * localScaleField.z);
			Vector3 v = localPositionField + localRotationField * scaled;
			return parentField == null ? v : parentField.TransformPoint(v);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = parentField == null ? p : parentField.InverseTransformPoint(p);
			Vector3 r = Quaternion.Inverse(localRotationField) * (v - localPositionField);
			return new Vector3(Div(r.x, localScaleField.x), Div(r.y, localScaleField.y), Div(r.z, localScaleField.z));
		}

		public Vector3 TransformDirection(Vector3 direction)
		{
			return rotation * direction;
		}

		public Vector3 InverseTransformDirection(Vector3 direction)
		{
			return Quaternion.Inverse(rotation) * direction;
		}

		public void Rotate(Vector3 eulers)
		{
			Rotate(eulers, Space.Self);
		}

		public void Rotate(Vector3 eulers, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self)
			{
				localRotationField = localRotationField * q;
			}
			else
			{
				rotation = q * rotation;
			}
		}

		public void Rotate(Vector3 axis, float angle)
		{
			Rotate(axis, angle, Space.Self);
		}

		public void Rotate(Vector3 axis, float angle, Space relativeTo)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			if (relativeTo == Space.Self)
			{
				localRotationField = localRotationField * q;
			}
			else
			{
				rotation = q * rotation;
			}
		}

		public void LookAt(Transform target)
		{
			LookAt(target.position, Vector3.up);
		}

		public void LookAt(Vector3 worldPosition)
		{
			LookAt(worldPosition, Vector3.up);
		}

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 dir = worldPosition - position;
			if (dir.sqrMagnitude > 1e-10f)
			{
				rotation = Quaternion.LookRotation(dir, worldUp);
			}
		}

		public IEnumerator GetEnumerator()
		{
			return new ChildEnumerator(this);
		}

		// Walks the children by index, as Unity's does, so a child moved away during the loop shifts the rest.
		sealed class ChildEnumerator : IEnumerator
		{
			readonly Transform outer;
			int index = -1;

			internal ChildEnumerator(Transform outer)
			{
				this.outer = outer;
			}

			public object Current
			{
				get { return outer.children[index]; }
			}

			public bool MoveNext()
			{
				index++;
				return index < outer.children.Count;
			}

			public void Reset()
			{
				index = -1;
			}
		}
	}
}
