// Stand-in for the Unity engine's physics settings and collision data (UnityEngine); not the engine's code.

namespace UnityEngine
{
	// No simulation runs: gravity is only held.
	public static class Physics
	{
		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
	}

	public enum ForceMode
	{
		Impulse = 1
	}

	// What OnCollisionEnter/Stay/Exit receive. Not Unity API: the constructor lets a test play the
	// physics engine's part, passing the other object's collider.
	public class Collision
	{
		public Collision(Collider collider)
		{
			this.collider = collider;
		}

		public Collider collider { get; private set; }
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
	}
}
