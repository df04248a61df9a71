/*
 * Holds a fire sprite, hides it at start, and exposes the instance through S until it is
 * destroyed.
 */
using UnityEngine;

public class FeverFireAnimation : MonoBehaviour
{

	public UISprite fireSprite;

	public static FeverFireAnimation S = null;

	// Use this for initialization
	void Start () {
		fireSprite.gameObject.SetActive(false);
	}

	void Awake () {
		S = this;
	}

	void OnDestroy()
	{
		S = null;
	}
}
