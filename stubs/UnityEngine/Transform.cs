// Stand-in for the Unity engine's Transform (UnityEngine); not the engine's code.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	// Local position, rotation and scale; world values go through the parents.
	public class Transform : Component, IEnumerable
	{
		internal Transform parentField;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Vector3 localEulerAngles
		{
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		public Vector3 position
		{
			get { return parentField is null ? localPosition : parentField.TransformPoint(localPosition); }
			set { localPosition = parentField is null ? value : parentField.InverseTransformPoint(value); }
		}

		/// <summary>
		/// Internal in this stub, as are lossyScale, root and SetParent, while Unity makes all four
		/// public.
		/// </summary>
		internal Quaternion rotation
		{
			get { return parentField is null ? localRotation : parentField.rotation * localRotation; }
			set { localRotation = parentField is null ? value : Quaternion.Inverse(parentField.rotation) * value; }
		}

		internal Vector3 lossyScale
		{
			get { return parentField is null ? localScale : Vector3.Scale(parentField.lossyScale, localScale); }
		}

		internal Transform root
		{
			get { return parentField is null ? this : parentField.root; }
		}

		// Setting the parent keeps the world position, rotation and scale, as in Unity.
		public Transform parent
		{
			get { return parentField; }
			set { SetParent(value, true); }
		}

		internal void SetParent(Transform value, bool keepWorld)
		{
			if (ReferenceEquals(value, parentField))
			{
				return;
			}
			for (Transform p = value; p is not null; p = p.parentField)
			{
				if (ReferenceEquals(p, this))
				{
					Debug.LogError("Cannot make a transform a child of itself or of its children: " + name);
					return;
				}
			}
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			Vector3 worldScale = lossyScale;
			if (parentField is not null)
			{
				parentField.children.Remove(this);
			}
			parentField = value;
			if (value is not null)
			{
				value.children.Add(this);
			}
			if (keepWorld)
			{
				position = worldPosition;
				rotation = worldRotation;
				Vector3 s = value is null ? Vector3.one : value.lossyScale;
				localScale = new Vector3(Divide(worldScale.x, s.x), Divide(worldScale.y, s.y), Divide(worldScale.z, s.z));
			}
			Engine.Refresh(gameObject);
		}

		static float Divide(float a, float b)
		{
			return b == 0f ? a : a / b;
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToArray().GetEnumerator();
		}

		// By name or "a/b" path, one direct child per segment; inactive children included.
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in t.children)
				{
					if (child.name == part)
					{
						next = child;
						break;
					}
				}
				if (next is null)
				{
					return null;
				}
				t = next;
			}
			return t;
		}

		public Transform FindChild(string name)
		{
			return Find(name);
		}

		public Vector3 TransformPoint(Vector3 position)
		{
			Vector3 p = localPosition + localRotation * Vector3.Scale(localScale, position);
			return parentField is null ? p : parentField.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 position)
		{
			Vector3 p = parentField is null ? position : parentField.InverseTransformPoint(position);
			p = Quaternion.Inverse(localRotation) * (p - localPosition);
			Vector3 s = localScale;
			return new Vector3(s.x == 0f ? 0f : p.x / s.x, s.y == 0f ? 0f : p.y / s.y, s.z == 0f ? 0f : p.z / s.z);
		}

		// Along this transform's own axes.
		public void Translate(Vector3 translation)
		{
			position += rotation * translation;
		}

		public void Translate(float x, float y, float z)
		{
			Translate(new Vector3(x, y, z));
		}

		// Along relativeTo's axes; world axes when relativeTo is null.
		public void Translate(Vector3 translation, Transform relativeTo)
		{
			position += relativeTo is null ? translation : relativeTo.rotation * translation;
		}

		// Degrees around this transform's own axes.
		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
		}
	}
}
