/*
 * Blinks a sprite by flipping it on and off every blink_delay seconds, for duration seconds when
 * that is positive or indefinitely otherwise, then restores start_alpha. NGUI sprites change their
 * colour alpha, while mesh or Unity sprite renderers are simply enabled or disabled. SetEnable
 * restarts the timing.
 */
using UnityEngine;

public class BlinkSprite : MonoBehaviour {
	[SerializeField] public bool ngui_sprite=false;
	[SerializeField] public float start_delay = 0f;

	bool enable_blink=false;
	[SerializeField] public bool start_blink=false;
	[SerializeField] public float duration=0f;					
	[SerializeField] public float blink_delay=0.05f;

	[SerializeField] public float start_alpha=1f;
	private float a=0f;
	private MeshRenderer sp;
	private UISprite sp_ngui;
	private SpriteRenderer sp_unity;
	float dt=0f;

	private float stat_time;
	// Use this for initialization
	void Start () {
		if(ngui_sprite) {
			sp_ngui = GetComponent<UISprite>();//UIスプライトデータget
		}else{
			sp = GetComponent<MeshRenderer>();
			if(sp == null){
				sp_unity = GetComponent<SpriteRenderer>();
			}
		}
		dt = 0f;
		SetEnable(start_blink);
		SetAlpha(start_alpha);
		stat_time = Time.time;
	}

	/// <summary>
	/// For renderers, any a above 0 just shows them, so fractional alpha only matters on the NGUI
	/// path.
	/// </summary>
	public void SetAlpha(float a){
		if(sp_ngui){
			sp_ngui.color = new Color(1f,1f,1f,a);
		}
		else if(sp_unity != null){
			sp_unity.enabled = a>0;
		}
		else{
			sp.enabled = a>0;
		}
	}
	
	// Update is called once per frame
	void Update () {
		float passed = Time.time - stat_time;
		// Once the elapsed time passes a positive duration, blinking stays off until
		// SetEnable(true) is called again. With duration 1, it stops one second after the start
		// time.
		if(enable_blink && duration > 0f) {
			enable_blink = (passed <= duration); 
		}

		if(enable_blink){
			if (duration > 0f) {
				// start_delay is honoured only when duration is positive, and it is measured from
				// the same start time as the duration.
				if (start_delay > 0f && passed <= start_delay) {
					return;
				}
			}

			dt += Time.deltaTime;
			if (dt >= blink_delay) {
				// a alternates between 0 and 1, so each blink_delay period shows and then hides
				// the sprite in turn.
				a = (a == 0)? 1 : 0;
				SetAlpha(a);
				dt = 0f;
			}
		}else{
			SetAlpha(start_alpha);
		}
	}

	public void SetEnable(bool f=true){
		enable_blink = f;
		if(enable_blink){
			stat_time = Time.time;
			dt = 0f;
		}
	}
}
