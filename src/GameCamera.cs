/*
 * Single shared game camera that scrolls right with the run and follows the player vertically. The
 * edge properties are fixed x offsets from its position, for example left is x − 600. LateUpdate
 * first sets y through UpdateCamera, then eases x toward a target one step of run_speed ×
 * speed_axi / 8 ahead, with the step scaled up in space mode. Nothing moves while the game is
 * paused or scrolling is disabled.
 */
using UnityEngine;

public class GameCamera : MonoBehaviour {
	public static GameCamera S = null;

	private Transform _cachedTransform;
	public Transform cachedTransform {
		get {
			if (_cachedTransform == null) {
				_cachedTransform = transform;
			}
			return _cachedTransform;
		}
	}

	public float right { get{return cachedTransform.position.x+500;}}
	public float left { get{return cachedTransform.position.x-600;}}
	public float center { get{return cachedTransform.position.x;}}
	public float runPetCenter{ get{ return cachedTransform.position.x + 120;}}
	public float initX { get{return cachedTransform.position.x-300;}}

	private Vector3 init_camera_pos;
	private GameObject playChrObj;

	private float spd_x;

	// ジャンプゾーン時、キャラクターをゲームカメラのYに保存ための基準线
	public float camera_over_y=735f;

	void Awake () {
		S = this;
	}

	void OnDestroy () {
		S = null;
	}

	void Start () {
		init_camera_pos = GlobalObjects.MainCamera.transform.position;
		// The base height is forced to 550, whatever the main camera's starting y is.
		init_camera_pos.y = 550f;

		playChrObj = GlobalObjects.GameMain.playChrObj;
	}

	void LateUpdate() {
		if(GameApp.isPaused() || ! GamePlay.isEnableScroll()){
			return;
		}

		UpdateCamera();
		float dt = GamePlay.run_speed*GamePlay.speed_axi/8f;
		if(GamePlay.space_mode){
			dt *= GamePlay.MULTIPLY_SPD_IN_SPACE;
		}
		Vector3 fixed_mine_pos = cachedTransform.position;
		fixed_mine_pos.x += dt;
		// Lerp with t = deltaTime moves only that fraction of the step. For example, with a step
		// of 2 at deltaTime 0.02, x advances 0.04.
		cachedTransform.position = Vector3.Lerp(cachedTransform.position, fixed_mine_pos, Time.deltaTime);
	}

	
	/// <summary>
	/// カメラの移動速度をupdateする
	/// </summary>
	private void UpdateCamera(){
		// The player object is fetched again here in case it did not exist yet at Start.
		if(playChrObj==null){
			playChrObj = GlobalObjects.GameMain.playChrObj;
		}
		// ゲームメインカメラ位置取得
		Vector3 now_camera_pos = cachedTransform.position;
		// カメラ移動速度計算
		spd_x = GamePlay.run_speed*GamePlay.speed_axi/8f;

		if (GamePlay.space_mode) {
			spd_x *= GamePlay.MULTIPLY_SPD_IN_SPACE;
			// In space mode the height is pinned to 623, ignoring the player.
			now_camera_pos.y=623f;
			cachedTransform.position = now_camera_pos;
		} else {
			//ジャンプの高さダウンため
			float dif_y = 0f;
			if(playChrObj != null){
				// Above camera_over_y the camera rises by the excess. A player at y 800 gives
				// dif_y 65, so the camera y becomes 615.
				if(playChrObj.transform.position.y>camera_over_y){
					dif_y = playChrObj.transform.position.y-camera_over_y;
				}
			}
			// With unlimited jump the height is capped at 678. For example, dif_y 200 would give
			// 750 but is clamped to 678.
			if(ChrInfo.unlimited_jump && init_camera_pos.y+dif_y>=678f){
				now_camera_pos.y = 678f;
				cachedTransform.position = now_camera_pos;
			}else{
				now_camera_pos.y = init_camera_pos.y+dif_y;
				// カメラ座標更新
				cachedTransform.position = now_camera_pos;
			}
		}
	}
}
