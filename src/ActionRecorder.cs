/*
 * Records the object's position and current animation clip every frame into a rolling buffer of at
 * most seven entries. GetMoveDir turns the two vectors that GetLastVectors returns into direction
 * flags.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class ActionRecorder : MonoBehaviour {
	public class DirFlags {
		public bool up;
		public bool down;
		public bool left;
		public bool right;

		public DirFlags(bool u=false, bool d=false, bool l=false, bool r=false) {
			up = u;
			down = d;
			left = l;
			right = r;
		}
	}

	public class ActionLog {
		public Vector3 position;
		public tk2dSpriteAnimationClip ani;
	}

	/// <summary>
	/// This is the buffer's capacity. Update drops entry 0 once the count reaches it, so the list
	/// never holds more than seven logs.
	/// </summary>
	private const int BUFFER_SIZE = 7;
	
	private tk2dSpriteAnimator ani;
	private List<ActionLog> action_buffer;

	void Start () {
		action_buffer = new List<ActionLog>(BUFFER_SIZE);
		ani = GetComponent<tk2dSpriteAnimator>();
	}
	
	/// <summary>
	/// Runs every frame, so the buffer covers roughly the last seven frames. For example, at count
	/// 7 index 0 is removed and the new log is appended, leaving the count at 7.
	/// </summary>
	void Update () {	
		if(action_buffer.Count >= BUFFER_SIZE) {
			action_buffer.RemoveAt(0);
		}
		ActionLog log = new ActionLog();
		log.position = transform.position;
		log.ani = ani.CurrentClip;
		action_buffer.Add(log);
	}

	public int GetStoredCount() {
		return action_buffer.Count;
	}

	/// <summary>
	/// Index 0 is the oldest entry. This throws while the buffer is empty, so check GetStoredCount
	/// first.
	/// </summary>
	public ActionLog GetFirst() {
		return action_buffer[0];
	}

	/// <summary>
	/// Returns null with fewer than two logs. Each flag uses a strict comparison, so an axis with
	/// no movement leaves both of its flags false.
	/// </summary>
	public DirFlags GetMoveDir() {
		if(GetStoredCount() < 2) {
			// No Data
			return null;
		}

		Vector3 newestV;
		Vector3 oldestV;

		GetLastVectors(out newestV, out oldestV);
		return new DirFlags(	(newestV.y > oldestV.y),
		                    	(newestV.y < oldestV.y),
		                    	(newestV.x < oldestV.x),
		                    	(newestV.x > oldestV.x)
		                   		);
	} 
}
