using UnityEngine;
using System.Collections.Generic;

public class RunningRecorder : MonoBehaviour
{
	private int sum_dist = 0;
	private bool started = false;
	private UILabel label_dist;
	private UILabel label_score;
	private int basic_score = 0;
	private int coin_cnt = 0;
	public int get_item_cnt = 0;
	public int get_score_item_cnt = 0;
	public static RunningRecorder S;
	private int change_dist = 0;
	private int curr;
	public int robo_destroy_cnt = 0;
	public int ferver_cnt = 0;
	public int shin_cloth = 0;
	public int astronaut_bullet = 0;
	public int petchip_cnt = 0;
	
	public Dictionary<PlayerCharacter,int> candys = new Dictionary<PlayerCharacter, int>();
	public Dictionary<PlayerCharacter,int> sweets = new Dictionary<PlayerCharacter, int>();

	public Dictionary<PlayerCharacter,int> goldStar = new Dictionary<PlayerCharacter, int>();
	public Dictionary<PlayerCharacter,int> silverStar = new Dictionary<PlayerCharacter, int>();
	public Dictionary<PlayerCharacter,int> floatStar = new Dictionary<PlayerCharacter, int>();

	public Dictionary<PlayerCharacter,int> skills = new Dictionary<PlayerCharacter, int>();
	
	public Dictionary<PlayerCharacter,int> strawberrys = new Dictionary<PlayerCharacter, int>();

	public Dictionary<PlayerCharacter,int> chocolates = new Dictionary<PlayerCharacter, int>();

	public Dictionary<PlayerCharacter,int> barriers = new Dictionary<PlayerCharacter, int>();

	public Dictionary<PlayerCharacter,int> actions = new Dictionary<PlayerCharacter, int>();

	public Dictionary<PlayerCharacter,int> motors = new Dictionary<PlayerCharacter, int>();

	public Dictionary<PlayerCharacter,int> rolls = new Dictionary<PlayerCharacter, int>();

	

	
	public int AddBasicScore(int score)
	{
		PlayCharacterFSM player = GlobalObjects.GameMain.playFSM;
		if(player != null)
		{
			if(GlobalObjects.GameMain.isFeverMode())
			{
				return basic_score += (int)((1+GlobalObjects.GameMain.petBonusScore/100f) * score);
			}
		}

		if(GameApp.levelId/100 == 2)
		{
			return basic_score += (int)((1+GlobalObjects.GameMain.petSceneScore/100f) * score);
		}
		return basic_score += score;
	}
	public int GetBasicScore()
	{
		return basic_score;
	}
	public int AddCoins(int coins)
	{
		int cnt = 1;
		if(GlobalFunctions.isGoldEntrance)
		{
			cnt = 5;
		}
		return coin_cnt += cnt;
	}
	public int GetCoins()
	{
		return coin_cnt;
	}
	

	public void Reset()
	{
		basic_score = 0;
		sum_dist = 0;
		change_dist = 0;
		coin_cnt = 0;
		get_item_cnt = 0;
		get_score_item_cnt = 0;
		petchip_cnt = 0;
		robo_destroy_cnt = 0;
		ferver_cnt = 0;
		shin_cloth = 0;
		astronaut_bullet = 0;
		floatStar.Clear();
		goldStar.Clear();
		silverStar.Clear();
		candys.Clear();
		sweets.Clear();
		strawberrys.Clear();
		chocolates.Clear();
		skills.Clear();
		barriers.Clear();
		motors.Clear();
		actions.Clear();
		rolls.Clear();
	}
	// Use this for initialization
	void Awake () {
		S = this;
	}
	void Start ()
	{
		label_dist = GameObject.Find("TEXT_Distance").GetComponent<UILabel>();
		label_score = GameObject.Find("TEXT_SCORE").GetComponent<UILabel>();
		change_dist = 0;
	}

	// Update is called once per frame
	void Update ()
	{
		if(!started || !GamePlay.isEnableScroll() || (GameApp.isPaused() && !GamePlay.isGameOver()))
		{
			return;
		}

		Update_RunDist();
	}

	private void Update_RunDist()
	{
		if(GamePlay.space_mode)
		{
			curr = (int)(GamePlay.run_speed * GamePlay.MULTIPLY_SPD_IN_SPACE);
		}
		else
		{
			curr = (int)(GamePlay.run_speed);
		}
		sum_dist += curr;
		GlobalObjects.GamePlayer.AddRunDistance((int)(curr));

		if(!GamePlay.space_mode)
		{
			change_dist += curr;
			if(!GlobalObjects.GameMain.isFeverMode() && !GlobalObjects.GameStage.isStageChanging() 
			   && GlobalObjects.GameMain.playFSM.state == PlayCharacterFSM.PlayState.Run
			   && GetDisplayDist(change_dist) >= 750)
			{
				change_dist = 0;
				GlobalObjects.GameStage.ChangeRandomStage ();
			}
		}
    }

    void OnGUI ()
	{
		if(GameApp.gameMode == GameMode.LevelModel)
		{
			int disp_dist = GetDisplayDist();
			int level_dist = LevelManager.S.dic[GameApp.levelId].distance;
			float percent = (float)disp_dist / (float)level_dist;
			#if UNITY_IPHONE
			if(Application.targetFrameRate == 30)
			{
				percent *= 2.0f;	
			}
			#endif
			PlayUIManager.S.prograss_slider.thumb.localPosition = new Vector3(210f*percent, -38f, 0f);
			if(LevelManager.S.dic[GameApp.levelId].type == 2)
			{
				label_dist.text = GetDisplayDist().ToString();
			}
		}
		else
		{
			label_dist.text = GetDisplayDist().ToString();
		}
		label_score.text = basic_score.ToString();
    }
	public int[] GetPetChips()
	{
		List<int> list = new List<int>();
		for (int i=0; i<petchip_cnt; i++) {
			list.Add(GetRandChip());
		}
		return list.ToArray();
	}

	public int GetRandChip()
	{
		int total_weight = 0;
		foreach(KeyValuePair<int, PetModel> pair in PetManager.S.dic)
		{
			if(pair.Value.collect > 0)
			{
				total_weight += pair.Value.weight;
			}
		}
		
		int target = 0;
		int concat_weight = 0;
		int rand = Random.Range(0, total_weight);
		
		foreach(KeyValuePair<int, PetModel> pair in PetManager.S.dic)
		{
			if(pair.Value.collect <= 0)
			{
				continue;
			}
			concat_weight += pair.Value.weight;
			if(concat_weight > rand)
			{
				target = pair.Key;
				break;
			}
		}
		return target;
	}
	public void StartRecord()
	{
		started = true;	
	}
	public void StopRecord()
	{
		started = false;
	}
	private int GetDisplayDist(int dist)
	{
		return dist/48;
	}
	public int GetDisplayDist()
	{
		return sum_dist/48;
	}
	public int GetTotalScore()
	{
		return basic_score + GetDistanceBonusScore() + GetItemBonusScore() + GetCoinBonusScore();
	}
	public int GetDistanceBonusScore()
	{
		return GetDisplayDist() * 8;
	}
	public int GetItemBonusScore()
	{
		return get_item_cnt * 1000;	
	}
	public int GetCoinBonusScore()
	{
		return coin_cnt * 100;
	}
	public void AddCandy(PlayerCharacter chr ,int cnt)
	{
		if (candys.ContainsKey(chr)) {
			int tmp_cnt = candys[chr];
			tmp_cnt += cnt;
			candys[chr] = tmp_cnt;
		} else {
			candys.Add(chr,cnt);
		}
	}
	public int GetCandyExcept(PlayerCharacter chr)
	{
		int ret=0;
		if (chr == PlayerCharacter.PC_TOTAL)
						return 0;
		foreach (var cnt in candys) {
			if(cnt.Key != chr)
			{
				ret+=cnt.Value;
			}
				}
				return ret;
	}
	public int GetCandy(PlayerCharacter chr)
	{
		int ret=0;
		if (chr == PlayerCharacter.PC_TOTAL) {
			foreach (var cnt in candys) {
				ret+=cnt.Value;
			}		
		} 
		else if (candys.ContainsKey(chr)) {
			ret = candys[chr];		
		}
		return ret;
	}

	public void AddGoldStar(PlayerCharacter chr ,int cnt)
	{
		if (goldStar.ContainsKey(chr)) {
			int tmp_cnt = goldStar[chr];
			tmp_cnt += cnt;
			goldStar[chr] = tmp_cnt;
		} else {
			goldStar.Add(chr,cnt);
		}
	}
	public int GetGoldStarExcept(PlayerCharacter chr)
	{
		int ret=0;
		if (chr == PlayerCharacter.PC_TOTAL)
			return 0;
		foreach (var cnt in goldStar) {
			if(cnt.Key != chr)
			{
				ret+=cnt.Value;
			}
		}
		return ret;
	}
	public int GetGoldStar(PlayerCharacter chr)
	{
		int ret=0;
		if (chr == PlayerCharacter.PC_TOTAL) {
			foreach (var cnt in goldStar) {
				ret+=cnt.Value;
			}		
		} 
		else if (goldStar.ContainsKey(chr)) {
			ret = goldStar[chr];		
		}
		return ret;
	}
	public void AddSilverStar(PlayerCharacter chr ,int cnt)
	{
		if (silverStar.ContainsKey(chr)) {
			int tmp_cnt = silverStar[chr];
			tmp_cnt += cnt;
			silverStar[chr] = tmp_cnt;
		} else {
			silverStar.Add(chr,cnt);
		}
	}
	public int GetSilverStarExcept(PlayerCharacter chr)
	{
		int ret=0;
		if (chr == PlayerCharacter.PC_TOTAL)
			return 0;
		foreach (var cnt in silverStar) {
			if(cnt.Key != chr)
			{
				ret+=cnt.Value;
			}
		}
		return ret;
	}
	public int GetSilverStar(PlayerCharacter chr)
	{
		int ret=0;
		if (chr == PlayerCharacter.PC_TOTAL) {
			foreach (var cnt in silverStar) {
				ret+=cnt.Value;
			}		
		} 
		else if (silverStar.ContainsKey(chr)) {
			ret = silverStar[chr];		
		}
		return ret;
	}
	public void AddFloatStar(PlayerCharacter chr ,int cnt)
	{
		if (floatStar.ContainsKey(chr)) {
			int tmp_cnt = floatStar[chr];
			tmp_cnt += cnt;
			floatStar[chr] = tmp_cnt;
		} else {
			floatStar.Add(chr,cnt);
		}
	}
	public int GetFloatStarExcept(PlayerCharacter chr)
	{
		int ret=0;
		if (chr == PlayerCharacter.PC_TOTAL)
			return 0;
		foreach (var cnt in floatStar) {
			if(cnt.Key != chr)
			{
				ret+=cnt.Value;
			}
		}
		return ret;
	}
	public int GetFloatStar(PlayerCharacter chr)
	{
		int ret=0;
		if (chr == PlayerCharacter.PC_TOTAL) {
			foreach (var cnt in floatStar) {
				ret+=cnt.Value;
			}		
		} 
		else if (floatStar.ContainsKey(chr)) {
			ret = floatStar[chr];		
		}
		return ret;
	}
	
	public void AddSweet(PlayerCharacter chr ,int cnt)
	{
		if (sweets.ContainsKey(chr)) {
			int tmp_cnt = sweets[chr];
			tmp_cnt += cnt;
			sweets[chr] = tmp_cnt;
		} else {
			sweets.Add(chr,cnt);
		}
	}
	public int GetSweetExcept(PlayerCharacter chr)
	{
		int ret=0;
		if (chr == PlayerCharacter.PC_TOTAL)
			return 0;
		foreach (var cnt in sweets) {
			if(cnt.Key != chr)
			{
				ret+=cnt.Value;
			}
		}
		return ret;
	}
	public int GetSweet(PlayerCharacter chr)
	{
		int ret=0;
		if (chr == PlayerCharacter.PC_TOTAL) {
			foreach (var cnt in sweets) {
				ret+=cnt.Value;
			}		
		} 
		else if (sweets.ContainsKey(chr)) {
			ret = sweets[chr];		
		}
		return ret;
	}


	public void AddStrawberry(PlayerCharacter chr ,int cnt)
	{
		if (strawberrys.ContainsKey(chr)) {
			int tmp_cnt = strawberrys[chr];
			tmp_cnt += cnt;
			strawberrys[chr] = tmp_cnt;
		} else {
			strawberrys.Add(chr,cnt);
		}
	}
	public int GetStrawberryExcept(PlayerCharacter chr)
	{
		int ret=0;
		if (chr == PlayerCharacter.PC_TOTAL)
			return 0;
		foreach (var cnt in strawberrys) {
			if(cnt.Key != chr)
			{
				ret+=cnt.Value;
			}
		}
		return ret;
	}
	public int GetStrawberry(PlayerCharacter chr)
	{
		int ret=0;
		if (chr == PlayerCharacter.PC_TOTAL) {
			foreach (var cnt in strawberrys) {
				ret+=cnt.Value;
			}		
		} 
		else if (strawberrys.ContainsKey(chr)) {
			ret = strawberrys[chr];		
		}
		return ret;
	}

	public void AddChocolate(PlayerCharacter chr ,int cnt)
	{
		if (chocolates.ContainsKey(chr)) {
			int tmp_cnt = chocolates[chr];
			tmp_cnt += cnt;
			chocolates[chr] = tmp_cnt;
		} else {
			chocolates.Add(chr,cnt);
		}
	}
	public int GetChocolateExcept(PlayerCharacter chr)
	{
		int ret=0;
		if (chr == PlayerCharacter.PC_TOTAL)
			return 0;
		foreach (var cnt in chocolates) {
			if(cnt.Key != chr)
			{
				ret+=cnt.Value;
			}
		}
		return ret;
	}
	public int GetChocolate(PlayerCharacter chr)
	{
		int ret=0;
		if (chr == PlayerCharacter.PC_TOTAL) {
			foreach (var cnt in chocolates) {
				ret+=cnt.Value;
			}		
		} 
		else if (chocolates.ContainsKey(chr)) {
			ret = chocolates[chr];		
		}
		return ret;
	}
	
	

	
	public void AddSkill(PlayerCharacter chr ,int cnt)
	{
		if (skills.ContainsKey(chr)) {
			int tmp_cnt = skills[chr];
			tmp_cnt += cnt;
			skills[chr] = tmp_cnt;
		} else {
			skills.Add(chr,cnt);
		}
	}
	public int GetSkillExcept(PlayerCharacter chr)
	{
		int ret=0;
		if (chr == PlayerCharacter.PC_TOTAL)
			return 0;
		foreach (var cnt in skills) {
			if(cnt.Key != chr)
			{
				ret+=cnt.Value;
			}
		}
		return ret;
	}
	public int GetSkill(PlayerCharacter chr)
	{
		int ret=0;
		if (chr == PlayerCharacter.PC_TOTAL) {
			foreach (var cnt in skills) {
				ret+=cnt.Value;
			}		
		} 
		else if (skills.ContainsKey(chr)) {
			ret = skills[chr];		
		}
		return ret;
	}


	public void AddBarrier(PlayerCharacter chr ,int cnt)
	{
		if (barriers.ContainsKey(chr)) {
			int tmp_cnt = barriers[chr];
			tmp_cnt += cnt;
			barriers[chr] = tmp_cnt;
		} else {
			barriers.Add(chr,cnt);
		}
	}
	public int GetBarrierExcept(PlayerCharacter chr)
	{
		int ret=0;
		if (chr == PlayerCharacter.PC_TOTAL)
			return 0;
		foreach (var cnt in barriers) {
			if(cnt.Key != chr)
			{
				ret+=cnt.Value;
			}
		}
		return ret;
	}
	public int GetBarrier(PlayerCharacter chr)
	{
		int ret=0;
		if (chr == PlayerCharacter.PC_TOTAL) {
			foreach (var cnt in barriers) {
				ret+=cnt.Value;
			}		
		} 
		else if (barriers.ContainsKey(chr)) {
			ret = barriers[chr];		
		}
		return ret;
	}

	public void AddMotor(PlayerCharacter chr ,int cnt)
	{
		if (motors.ContainsKey(chr)) {
			int tmp_cnt = motors[chr];
			tmp_cnt += cnt;
			motors[chr] = tmp_cnt;
		} else {
			motors.Add(chr,cnt);
		}
	}
	public int GetMotorExcept(PlayerCharacter chr)
	{
		int ret=0;
		if (chr == PlayerCharacter.PC_TOTAL)
			return 0;
		foreach (var cnt in motors) {
			if(cnt.Key != chr)
			{
				ret+=cnt.Value;
			}
		}
		return ret;
	}
	public int GetMotor(PlayerCharacter chr)
	{
		int ret=0;
		if (chr == PlayerCharacter.PC_TOTAL) {
			foreach (var cnt in motors) {
				ret+=cnt.Value;
			}		
		} 
		else if (motors.ContainsKey(chr)) {
			ret = motors[chr];		
		}
		return ret;
	}

	public void AddActions(PlayerCharacter chr ,int cnt)
	{
		if (actions.ContainsKey(chr)) {
			int tmp_cnt = actions[chr];
			tmp_cnt += cnt;
			actions[chr] = tmp_cnt;
		} else {
			actions.Add(chr,cnt);
		}
	}
	public int GetActionsExcept(PlayerCharacter chr)
	{
		int ret=0;
		if (chr == PlayerCharacter.PC_TOTAL)
			return 0;
		foreach (var cnt in actions) {
			if(cnt.Key != chr)
			{
				ret+=cnt.Value;
			}
		}
		return ret;
	}
	public int GetActions(PlayerCharacter chr)
	{
		int ret=0;
		if (chr == PlayerCharacter.PC_TOTAL) {
			foreach (var cnt in actions) {
				ret+=cnt.Value;
			}		
		} 
		else if (actions.ContainsKey(chr)) {
			ret = actions[chr];		
		}
		return ret;
	}

	public void AddRoll(PlayerCharacter chr ,int cnt)
	{
		if (rolls.ContainsKey(chr)) {
			int tmp_cnt = rolls[chr];
			tmp_cnt += cnt;
			rolls[chr] = tmp_cnt;
		} else {
			rolls.Add(chr,cnt);
		}
	}
	public int GetRollExcept(PlayerCharacter chr)
	{
		int ret=0;
		if (chr == PlayerCharacter.PC_TOTAL)
			return 0;
		foreach (var cnt in rolls) {
			if(cnt.Key != chr)
			{
				ret+=cnt.Value;
			}
		}
		return ret;
	}
	public int GetRoll(PlayerCharacter chr)
	{
		int ret=0;
		if (chr == PlayerCharacter.PC_TOTAL) {
			foreach (var cnt in rolls) {
				ret+=cnt.Value;
			}		
		} 
		else if (rolls.ContainsKey(chr)) {
			ret = rolls[chr];		
		}
		return ret;
	}




}
