/*
 * Runs the street boss. Awake registers the singleton and loads per-level settings from a JSON
 * resource, where each "hpN" entry of the form step:value pairs a shoot-code string with an hp
 * threshold. FadeIn resets hp, tweens the boss in, then starts bobbing and calls Shoot every half
 * second. Shoot picks the code for the current hp band, and ShootCode plays one character of it
 * per call: 'A' launches a rotating bird and 'B' a slipping bird after a 0.6 s action animation,
 * while any other character fires nothing. Damage lowers hp through the blood UI, and OnBossKilled
 * fades out and stops shooting.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

public class StreetBossAI : MonoBehaviour {

	public static StreetBossAI S=null;

	private const string ID_ANI_ACTION = "boss_action";
	private const string ID_ANI_IDLE = "boss_idle";

	private TweenPosition tp;
	private tk2dSpriteAnimator ani;

	private bool isFadeIn=false;

	private int index;

	/// <summary>
	/// Shoot-code strings, one per hp band, filled by Load. Each character is one shooting turn.
	/// </summary>
	private string hp_step1=string.Empty,hp_step2=string.Empty,hp_step3=string.Empty,hp_step4=string.Empty;
	//hp が ？以下になれば【step2】を表わせる
	private float hp_value1=5f,hp_value2=3f,hp_value3=2f,hp_value4=1f;

	/// <summary>
	/// Current hp fraction as returned by BloodUI; FadeIn resets it to 1.
	/// </summary>
	private float hp = 1f;//体力データ

	/// <summary>
	/// The code string currently being played. Shoot replaces it, and resets index, when the hp
	/// band's code differs.
	/// </summary>
	private string SHOOTCODE = string.Empty;

	//ボスのX軸位置
	private float posX{
		// The boss's x follows the camera at 200 units left of its right edge. Update pins the bob
		// tween to this value each frame so the boss keeps pace with scrolling.
		get{
			return GameCamera.S.right-200f;
		}
	}

	//ながれてくるとり种类
	private BirdType birdType = BirdType.BIRD_ROTATE;

	void Awake () {
		S = this;

		gameObject.tag = "Boss";
		ani = GetComponent<tk2dSpriteAnimator>();
		tag = "Boss";

		TextAsset ta = (TextAsset)Resources.Load ("Text/streetboss_info",typeof(TextAsset));
		if(string.IsNullOrEmpty(ta.text)){
			Debug.LogError("boss info is null");
		}
		Load (ta.text);
	}
	void OnDestroy(){
		tp=null;

		S = null;
	}
	void Update(){
		if(tp!=null){
			tp.FixedPosX(posX);	//GameObject position update realtime with camera moving
		}
	}

	/// <summary>
	/// json文件load
	/// jsonのデータでボスクラスの内容を实现する
	/// </summary>
	/// <param name="json">json文件 原本</param>
	public void Load(string json){
		// Only LevelModel reads settings. Other modes log an error and keep the field defaults.
		var objects = Json.Deserialize(json) as Dictionary<string, object>;
		Dictionary<string, object> info = null;
		switch (GameApp.gameMode){
		case GameMode.LevelModel:
			// A level without its own entry falls back to the "Default" entry.
			if(objects.ContainsKey(GameApp.levelId.ToString())){
				info = objects[GameApp.levelId.ToString()] as Dictionary<string, object>;//ゲーム设计书からこのLV的内容をget
			}else{
				Debug.LogWarning("not such level id");
				//独自の内容でボスパラメータを设定
				info = objects["Default"] as Dictionary<string, object>;
			}

			string hpSetting1 = info["hp1"].ToString();
			string hpSetting2 = info["hp2"].ToString();
			string hpSetting3 = info["hp3"].ToString();
			string hpSetting4 = info["hp4"].ToString();

			// The text before ':' is the code and the text after it is the threshold. For example,
			// "AAB:0.6" gives code "AAB" and 0.6, parsed with invariant culture so '.' is the
			// decimal separator on any locale.
			hp_step1 = hpSetting1.Split(':')[0];
			hp_value1 = float.Parse(hpSetting1.Split(':')[1], System.Globalization.CultureInfo.InvariantCulture);
			hp_step2 = hpSetting2.Split(':')[0];
			hp_value2 = float.Parse(hpSetting2.Split(':')[1], System.Globalization.CultureInfo.InvariantCulture);
			hp_step3 = hpSetting3.Split(':')[0];
			hp_value3 = float.Parse(hpSetting3.Split(':')[1], System.Globalization.CultureInfo.InvariantCulture);
			hp_step4 = hpSetting4.Split(':')[0];
			hp_value4 = float.Parse(hpSetting4.Split(':')[1], System.Globalization.CultureInfo.InvariantCulture);
			break;
		case GameMode.EndlessMode:
		default:
			Debug.LogError("no function designed for endless mode");
			break;
		}
	}

	/// <summary>
	/// ボス・鳥を生成
	/// </summary>
	private StreetBirdAI CreateBird(){
		GameObject obj = GlobalObjects.GameMain.LoadStreetBossAsset("Bird");
		obj.transform.parent = transform.parent;
		// The bird spawns 20 units left of the boss at local y 500, under the boss's parent and on
		// its layer.
		obj.transform.localPosition = new Vector3(posX - 20f,500f,0);
		obj.transform.localScale = Vector3.one;
		obj.transform.localRotation = Quaternion.identity;
		obj.layer = gameObject.layer;
		return obj.GetComponent<StreetBirdAI>();
	}

	//座標移動させる方法
	public void AddUpDownEffect(GameObject go,int distance, float delay=0,float duration=1.0f){
		// Bobs go around its current local y at x posX, reusing the tp field's tween if it exists.
		// Distance 20 at y 580 ping-pongs between 560 and 600 over one duration.
		Vector3 origin = go.transform.localPosition;//get original position
		Vector3 downAct = new Vector3(posX,origin.y-distance,origin.z);
		Vector3 upAct = new Vector3(posX,origin.y+distance,origin.z);

		if(tp==null){
			tp = go.AddComponent<TweenPosition>();
		}
		tp.style = UITweener.Style.PingPong;
		tp.method = UITweener.Method.EaseInOut;
		//realtime updating
		tp.ignoreTimeScale = false;
		
		tp.from = downAct;
		tp.to = upAct;
		tp.duration = duration;// the duration is pingpong's cycle;
		
		tp.delay = delay;
	}

	public void OnBossKilled(){
		// Hides the blood bar, clears traps and fades out, which cancels Shoot, before returning
		// the player FSM to its start action and completing the quest.
		BloodUI.S.Hide();
		GlobalObjects.GameStage.DestroyAllTraps(false);
		FadeOut();

		GlobalObjects.GameMain.playFSM.ChangeToStartAction ();
		GamePlay.isLevelEnd = false;
		GlobalObjects.GameMain.GetComponent<Quest>().QuestMisson(0.5f, true);
		GamePlay.interupt_jump = false;
	}

	public void Damage(){
		GetComponent<BlinkSprite>().SetEnable(true);
		//用实际打中的值来计算 温度条里受到的伤害
		float v = - LevelManager.S.dic[GameApp.levelId].damage/100f;
		hp = BloodUI.S.UpdateBlood(v);
		GlobalObjects.GamePlayer.AddScore(200);
		RunningRecorder.S.get_score_item_cnt++;
		Effect.PlayEffect_Destroy2(gameObject);
	}

	public void FadeIn(){
		hp = 1f;
		ani.Play(ID_ANI_IDLE);
		isFadeIn=false;

		PlayUIManager.S.prograss_slider.gameObject.SetActive(false);
		TweenPosition tp = this.gameObject.AddComponent<TweenPosition>();
		tp.from = new Vector3(posX + 280,580,0);
		tp.to = new Vector3(posX + 1200,580,0);
		tp.method = UITweener.Method.EaseOut;
		tp.style = UITweener.Style.Once;
		tp.ignoreTimeScale = false;
		// The entrance takes 3 s on Difficult levels and 1 s otherwise. Bobbing and shooting start
		// only in the finish callback below.
		tp.duration = GameApp.levelMode==LevelMode.Difficult ? 3f : 1f;

		BloodUI.S.ChangeSliderTo(1f);

		tp.onFinished = delegate (UITweener tt){
			AddUpDownEffect(gameObject,20);
			isFadeIn=true;

			InvokeRepeating("Shoot",0,0.5f);
		};
	}

	private void FadeOut(){
		UITweener back = TweenPosition.Begin(this.gameObject,1f,new Vector3(posX + 250,580,0));
		back.onFinished = null;//finish后不做任务处理

		// Stops the repeating Shoot that FadeIn started.
		if(IsInvoking("Shoot")) {
			CancelInvoke("Shoot");
		}
	}

	private void Shoot(){
		// Pausing starts a fade-out and cancels further repeats, but this call still fires one
		// shot.
		if (GameApp.isPaused()) {
			FadeOut();
		}

		//hp See, and which phase are refer to
		string code = string.Empty;
		// The bands are: above hp_value1 uses step1, (v2, v1] uses step2, (v3, v2] uses step3, and
		// anything lower uses step4. With thresholds 0.75/0.5/0.25 and hp 0.6, step2 is chosen.
		if(hp > hp_value1){
			code = hp_step1;
		}
		else if(hp_value2 < hp && hp <= hp_value1){
			code = hp_step2;
		}
		else if(hp_value3 < hp && hp <= hp_value2){
			code = hp_step3;
		}
		else{
			code = hp_step4;
		}
		
		// Changing band restarts the new code from its first character.
		if(!code.Equals(SHOOTCODE)){
			index=0;
			SHOOTCODE = code;
		}
		
		ShootCode();
	}
	private void ShootCode(){
		char c = SHOOTCODE[index];
		if(c == 'A'){
			ShootRotateBird();
		}
		else if(c == 'B'){
			ShootSlipBird();
		}
		else{
			ShootNone();
		}
		// The index wraps to 0 after reaching Length − 2. For "ABX", successive calls play A, B,
		// A, B; a one-character code stays at index 0.
		if(index < SHOOTCODE.Length - 2){
			index ++;
		}
		else{
			index = 0;
		}
	}
	private void ShootNone(){
	}

	private void ShootRotateBird(){
		ani.Play (ID_ANI_ACTION);
		birdType = BirdType.BIRD_ROTATE;
		StartCoroutine(YieldAction());
	}

	private void ShootSlipBird(){
		ani.Play (ID_ANI_ACTION);
		birdType = BirdType.BIRD_SLIP;
		StartCoroutine(YieldAction());
	}

	private IEnumerator YieldAction(){
		// After the wait the boss returns to idle and the bird is spawned with the value birdType
		// holds at that moment.
		yield return new WaitForSeconds (0.6f);
		
		ani.Play (ID_ANI_IDLE);
		StreetBirdAI bird = CreateBird();
		
		bird.FadeIn(birdType);
	}
}
