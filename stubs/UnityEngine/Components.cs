// Stand-in for the Unity engine's built-in rendering, collider, rigidbody, audio and camera components (UnityEngine); not the engine's code.
using System;

namespace UnityEngine
{
	// Nothing is drawn: a renderer holds its values.
	public class Renderer : Component
	{
		Material m_Material;

		public bool enabled { get; set; } = true;
		public bool castShadows { get; set; } = true;
		public bool receiveShadows { get; set; } = true;

		// As in Unity, reading material gives this renderer a material of its own when it has none.
		public Material material
		{
			get { return m_Material ?? (m_Material = new Material()); }
			set { m_Material = value; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
	}

	// No physics runs: colliders hold their values; OnTrigger*/OnCollision* run only when called.
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public PhysicMaterial material { get; set; }

		// World-space box; empty when the collider is disabled or its object inactive, as in Unity.
		public Bounds bounds
		{
			get
			{
				if (!enabled || !gameObject.activeInHierarchy)
				{
					return new Bounds();
				}
				return LocalBounds();
			}
		}

		internal virtual Bounds LocalBounds()
		{
			return new Bounds(transform.position, Vector3.zero);
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		// The box's eight corners through the transform, enclosed in an axis-aligned box.
		internal override Bounds LocalBounds()
		{
			Vector3 h = size * 0.5f;
			Vector3 lo = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
			Vector3 hi = -lo;
			for (int i = 0; i < 8; i++)
			{
				Vector3 p = transform.TransformPoint(center + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z));
				lo = new Vector3(Math.Min(lo.x, p.x), Math.Min(lo.y, p.y), Math.Min(lo.z, p.z));
				hi = new Vector3(Math.Max(hi.x, p.x), Math.Max(hi.y, p.y), Math.Max(hi.z, p.z));
			}
			return new Bounds((lo + hi) * 0.5f, hi - lo);
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;

		// Mass is 1; only ForceMode.Impulse exists here, so the force is added to the velocity.
		public void AddForce(float x, float y, float z, ForceMode mode)
		{
			velocity += new Vector3(x, y, z);
		}
	}

	// Nothing is heard: isPlaying follows Play/Pause/Stop.
	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
		public void Pause() { isPlaying = false; }
		public void Stop() { isPlaying = false; }
	}

	public class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 5f;
		public Color backgroundColor { get; set; } = new Color(0.192f, 0.302f, 0.475f, 0f);

		// The first enabled camera on an active object tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (Camera c in FindObjectsOfType<Camera>())
				{
					if (c.enabled && c.CompareTag("MainCamera"))
					{
						return c;
					}
				}
				return null;
			}
		}
	}
}
