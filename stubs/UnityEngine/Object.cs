// Stand-in for the Unity engine's Object base class (UnityEngine); not the engine's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	// A destroyed object compares equal to null and converts to false, as in Unity.
	public class Object
	{
		string m_Name;
		internal bool destroyed;
		internal bool destroyQueued;

		/// <summary>
		/// The name can still be read and set after the object is destroyed in this stub, unlike
		/// Unity, which throws a MissingReferenceException.
		/// </summary>
		public virtual string name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = x is null || x.destroyed;
			bool yNull = y is null || y.destroyed;
			if (xNull || yNull)
			{
				return xNull && yNull;
			}
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public static implicit operator bool(Object exists)
		{
			return !(exists is null) && !exists.destroyed;
		}

		public override bool Equals(object other)
		{
			Object o = other as Object;
			return (other == null || o is not null) && this == o;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		// Takes effect at the end of the frame.
		public static void Destroy(Object obj)
		{
			Engine.QueueDestroy(obj);
		}

		public static Object Instantiate(Object original)
		{
			return Engine.Instantiate(original);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go is null && target is Component)
			{
				go = ((Component)target).gameObject;
			}
			if (go is not null)
			{
				go.transform.root.gameObject.keepOnLoad = true;
			}
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return FindObjectOfType(typeof(T)) as T;
		}

		public static Object FindObjectOfType(Type type)
		{
			List<Object> found = Engine.FindObjects(type, true);
			return found.Count > 0 ? found[0] : null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<Object> found = Engine.FindObjects(typeof(T), false);
			T[] result = new T[found.Count];
			for (int i = 0; i < result.Length; i++)
			{
				result[i] = (T)found[i];
			}
			return result;
		}

		internal Object CloneRaw()
		{
			Object copy = (Object)MemberwiseClone();
			copy.destroyed = false;
			copy.destroyQueued = false;
			return copy;
		}
	}
}
