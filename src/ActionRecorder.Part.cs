using UnityEngine;

public partial class ActionRecorder
{
	/// <summary>
	/// Newest and oldest buffered positions (the buffer holds at least one entry).
	/// </summary>
	private void GetLastVectors(out Vector3 newest, out Vector3 oldest)
	{
		newest = action_buffer[action_buffer.Count - 1].position;
		oldest = action_buffer[0].position;
	}
}
