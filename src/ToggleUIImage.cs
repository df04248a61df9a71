using UnityEngine;

/// <summary>
/// On/off image of a toggle button: shows onSprite or offSprite on the image (this object's
/// UISprite when none is set) and flips itself when tapped.
/// </summary>
public class ToggleUIImage : MonoBehaviour
{
	[SerializeField]
	private UISprite image;
	[SerializeField]
	private string onSprite;
	[SerializeField]
	private string offSprite;

	private bool isOn;

	void Start()
	{
		UIEventListener.Get(gameObject).onClick += OnToggleClick;
	}

	void OnToggleClick(GameObject go)
	{
		SetToggle(!isOn);
	}

	public void SetToggle(bool on)
	{
		isOn = on;
		UISprite target = image != null ? image : GetComponent<UISprite>();
		if (target != null)
		{
			target.spriteName = on ? onSprite : offSprite;
		}
	}
}
