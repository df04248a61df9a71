using UnityEngine;

/// <summary>
/// Counts a label from one number to another, step per frame (frames run even while time is
/// stopped), then calls addNumEffEnd and removes itself. Destroying it earlier skips the end call.
/// </summary>
public class AddNumberEff : MonoBehaviour
{
	public delegate void AddNumEffEnd();
	public AddNumEffEnd addNumEffEnd;

	private UILabel label;
	private int current;
	private int target;
	private int step = 1;
	private bool running;

	public void Refresh(int from, int to, UILabel label, int step)
	{
		this.label = label;
		current = from;
		target = to;
		this.step = step > 0 ? step : 1;
		running = true;
		label.text = from.ToString();
	}

	void Update()
	{
		if (!running)
		{
			return;
		}
		current = current < target ? Mathf.Min(current + step, target) : Mathf.Max(current - step, target);
		label.text = current.ToString();
		if (current == target)
		{
			running = false;
			if (addNumEffEnd != null)
			{
				addNumEffEnd();
			}
			Destroy(this);
		}
	}
}
