using UnityEngine;

/// <summary>
/// One tab of a tab row. A tap (or Set(true)) selects it and unselects the other tabs under the
/// same parent. The selected look: the background sprite switches to selectedSprite and the
/// selectedObj child shows; unselected: normalSprite and selectedObj hidden.
/// </summary>
public class UITab : MonoBehaviour
{
	[SerializeField]
	private UISprite background;
	[SerializeField]
	private string normalSprite;
	[SerializeField]
	private string selectedSprite;
	[SerializeField]
	private GameObject selectedObj;

	void Start()
	{
		UIEventListener.Get(gameObject).onClick += OnTabClick;
	}

	void OnTabClick(GameObject go)
	{
		Set(true);
	}

	public void Set(bool selected)
	{
		if (selected && transform.parent != null)
		{
			foreach (UITab tab in transform.parent.GetComponentsInChildren<UITab>())
			{
				if (tab != this)
				{
					tab.Show(false);
				}
			}
		}
		Show(selected);
	}

	private void Show(bool selected)
	{
		string sprite = selected ? selectedSprite : normalSprite;
		if (background != null && !string.IsNullOrEmpty(sprite))
		{
			background.spriteName = sprite;
		}
		if (selectedObj != null)
		{
			selectedObj.SetActive(selected);
		}
	}
}
