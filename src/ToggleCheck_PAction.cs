using UnityEngine;

/// <summary>
/// Half of a two-way exclusive toggle. Each frame the partner's flag is forced to the opposite of
/// this one's.
/// </summary>
public class ToggleCheck_PAction : MonoBehaviour {

    public int slot_num;
	public bool flag;
	public ToggleCheck_PAction other;

	private UISprite sp;
	// Use this for initialization
	void Start () {
		sp = GetComponent<UISprite>();
	}
	
	// Update is called once per frame
	void Update () {
		if (flag)
		{
			sp.alpha = 1;
			other.flag = false;
		}
		else
		{
			sp.alpha = 0.0f;
			other.flag = true;
		}
	}

	/// <summary>
	/// Calls Update straight away so the partner is cleared within the same frame.
	/// </summary>
	public void TryCheck()
	{
        flag = true;
		Update();
	}

}
