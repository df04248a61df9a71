/*
 * Shows a stage-start banner that slides off screen once the game starts, then destroys itself. In
 * minigame mode it is destroyed as soon as it wakes.
 */
using UnityEngine;

public class StageStartAction : MonoBehaviour {

	public StageStartAction() {}

	private void Awake()
	{
		if (GameApp.gameMode == GameMode.MINIGAME) 
		{
			Object.Destroy(this.gameObject);
		}
	}	

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void OnStartGame()
	{
		TweenPosition pos = gameObject.AddComponent<TweenPosition>();
		// The tween is created disabled so its settings are all in place before it starts playing.
		pos.enabled = false;
		pos.method = UITweener.Method.EaseOut;
		pos.delay = 0.5f;
		pos.duration = 0.5f;	
		pos.style = UITweener.Style.Once;
		pos.onFinished += OnAniEnd;
		
		// After a 0.5 second delay it eases out from y 78 to y -409 over 0.5 seconds.
		pos.from = new Vector3(0.0f , 78.0f, 0.0f);
		pos.to = new Vector3(0.0f , -409.0f, 0.0f);
		
		pos.enabled = true;
	}
	
	/// <summary>
	/// Tween completion callback; the banner is removed once the slide ends.
	/// </summary>
	public void OnAniEnd(UITweener tween)
	{
		Object.Destroy(this.gameObject);
	}
}
