/*
 * Keeps one run's gameplay state in static fields: scroll and game-over flags, run speed and its
 * caps, the front character's timed buffs, the current stage skin and gravity, plus
 * StageObjectType classification helpers. When the component wakes, Awake registers it with
 * GlobalObjects and calls Init, which resets state and loads the skin JSON into StageSkinManager.
 * Awake then calls InitSkin, which picks a skin, so skin data must be loaded before any skin is
 * chosen. Update expires buffs on every unpaused frame. StageSkin holds one skin's day and night
 * background data and switches between them through the static stage_time, which all skins share.
 */
using UnityEngine;
using System.Collections.Generic;

public class GamePlay : MonoBehaviour {
	// ---------------------------------------
	public static bool CHEAT_MODE = true;
	public static bool TITLE_STARTED = false; // Lobby到Titleへ飛んだフラグ
	public static bool ENABLE_VIBRATE = true; // バイブレーションON/OFF（システムに統合）

	public const int PLAY_CHR_COUNT  = 3;
	public const int LAYER_ID_STAGE  = 8;
	public const int MAX_CHRACTER_LV = 20;
	public const float SPACE_LIMIT_Y = 800f;
	public const float WATER_MAX_Y   = 800f;
	public const float WATER_MIN_Y   = 489f;
	public const int PERFECT_COIN_BONUS = 0;
	public const int DESTROY_BONUS      = 0;
	public const int FEVER_GAUGE_MAX    = 10000;
	public const float JUMP_IN_FEVER    = 1200f;
	public const float JUMP_IN_DAMAGED  = 10f;
	public const float CHR_X_MIN_LIMIT  = -150f;
	/// <summary>
	/// Current skin, replaced through ChangeStageSkin, which also refreshes the skin objects held
	/// by GlobalObjects.
	/// </summary>
	public static StageSkin skin;
	/// <summary>
	/// Read through isEnableScroll. Stop, Play and Init toggle it.
	/// </summary>
	private static bool enable_scroll = true;
	/// <summary>
	/// Only GameOver sets this, and only Init clears it.
	/// </summary>
	private static bool is_gameover = false;
	/// <summary>
	/// Acceleration currently in force: SetFullSpeedMode sets it to SPEED_ACCL_FEVER and
	/// SetNormalSpeedMode sets it to SPEED_ACCL_NORMAL.
	/// </summary>
	public static float RUN_ACCL;
	public static bool interupt_jump = false;
	public static BonusCoinPattern bonus_coin_patterns = new BonusCoinPattern();
	public static  bool space_mode = false; // スクロール中の宇宙イベント時にON

	public static bool boss_mode = false;

	private static bool first_start = true;

	public static int DEFAULT_AIR_JUMP_COUNT_LIMIT = 1;

	public static int speed_axi = 387;
	/// <summary>
	/// Backing store for run_speed. Init sets it to zero.
	/// </summary>
	public static float _speed = 0f;
	/// <summary>
	/// Speed saved by SetFullSpeedMode before a boost, and restored when an ending action-mask run
	/// finishes.
	/// </summary>
	public static float   LAST_SPEED = 8f;
	/// <summary>
	/// Lower clamp used by AddRunSpeed, so run_speed may go negative only down to this value.
	/// </summary>
	public static float   RUN_MAX_BACK_SPEED = -16f;
	public static float   MULTIPLY_SPD_IN_WATER = .4f;
	public static float   MULTIPLY_SPD_IN_SPACE = .7f;
	/// <summary>
	/// Level last applied by UpdateSpeedByLv. The parameterless GetSpeedMultiply reads it.
	/// </summary>
	public static int     speed_lv = 0;
	public static float   SPEED_OPENING = 11;
	public static float   SPEED_STARTUP = 8;
	/// <summary>
	/// Takes SPEED_STARTUP's value once, at type initialisation. After that, Init, SetStartSpeed
	/// and UpdateSpeedByLv overwrite it, and GetRunMaxSpeed uses it as the normal cap.
	/// </summary>
	public static float   SPEED_NORMAL  = SPEED_STARTUP;
	public static float   SPEED_ACCL_NORMAL = 2; // 通常時スピードアクセル
	public static float   SPEED_FEVER_MODE  = 16;
	public static float   SPEED_MAX         = 30;
	public static float   SPEED_ACCL_FEVER  = 5;
	public static float   SPEED_ACCL_LOOP   = 1; // 2重ループ時スピードアクセル

	// フィーバーモード用のゲージ増減ポイント（ここはプレイヤーキャラクターのスキル依存にする）
	public static int FEVER_GAUGE_ADD_PT = 5;
	public static int FEVER_GAUGE_USE_PT = 16;

	// buff
	public static StageBuff stage_buff = new StageBuff();

	/// <summary>
	/// Each buff is a flag plus a start time that is stamped with Time.time whenever the flag is
	/// set true, so setting a buff again restarts its timer. CheckBuffTimes compares the elapsed
	/// time with the durations of the front character and clears expired flags.
	/// </summary>
	public class StageBuff {
		private bool  flag_buff_robo;
		private float start_buff_robo_time;
		public bool buff_robo {
			set {
				flag_buff_robo = value;
				if (flag_buff_robo == true) {
					start_buff_robo_time = Time.time;
				}
			}
			get {
				return flag_buff_robo;
			}
		}
		public bool space_attack;
		private bool  flag_buff_mag;
		private float start_buff_mag_time;
		/// <summary>
		/// Turning this on also starts the stage's magnetic field for the front character's
		/// magnetTime. That character is used without a null check, so the deck must have a front
		/// character when this is set true.
		/// </summary>
		public bool buff_mag {
			set {
				flag_buff_mag = value;
				if (flag_buff_mag == true) {
					start_buff_mag_time = Time.time;

					CharacterData frontChr = GlobalObjects.GameMain.play_deck.GetFrontChracterData();
					GlobalObjects.GameStage.ActiveMagneticField(frontChr.magnetTime);
				}
			}
			get { return flag_buff_mag; }
		}
		private bool  flag_buff_hammer;
		private float start_buff_hammer_time;
		public  bool  buff_hammer {
			set {
				flag_buff_hammer = value;
				if (flag_buff_hammer == true) {
					start_buff_hammer_time = Time.time;
					CharacterData chrData = GlobalObjects.GameMain.play_deck.GetFrontChracterData();
				}
			}
			get {
				return flag_buff_hammer;
			}
		}
		private bool  flag_buff_barrier;
		private float start_buff_barrier_time;
		/// <summary>
		/// Turning this on clears super_barrier_mode. CheckBuffTimes never times this buff out, so
		/// it lasts until it is set false, for example by ClearAllBuffs.
		/// </summary>
		public  bool  buff_barrier {
			set {
				flag_buff_barrier = value;
				if (flag_buff_barrier == true) {
					start_buff_barrier_time = Time.time;
					super_barrier_mode = false;
				}
			}
			get {
				return flag_buff_barrier;
			}
		}
		private bool  flag_buff_barrier3;
		private float start_buff_barrier_time3;
		public bool super_barrier_mode;
		public  bool  buff_barrier3 {
			set {
				flag_buff_barrier3 = value;
				if (flag_buff_barrier3 == true) {
					start_buff_barrier_time3 = Time.time;
				}
			}
			get {
				return flag_buff_barrier3;
			}
		}


		/// <summary>
		/// Runs every unpaused frame from Update. Without a front character it returns before
		/// checking anything, so no buff expires. Example: magnetTime 10 and buff_mag set at t=5
		/// means the buff clears on the first check after t=15, unless the action mask is still
		/// active.
		/// </summary>
		public void CheckBuffTimes() {
			CharacterData frontChr = GlobalObjects.GameMain.play_deck.GetFrontChracterData();
			if (frontChr == null) { return; }

			if (buff_robo == true) {
				if ((Time.time - start_buff_robo_time) > frontChr.kantamRoboTime) {
					buff_robo = false;
				}
			}
			if (buff_mag == true) {
				// The magnet outlasts its own time while the action mask runs. It is then ended
				// together with the action mask below.
				if (((Time.time - start_buff_mag_time) > frontChr.magnetTime) && (buff_actionmask == false) ) {
					buff_mag = false;
				}
			}
			if (buff_hammer == true) {
				if ((Time.time - start_buff_hammer_time) > frontChr.hammerTime) {
					buff_hammer = false;
				}
			}
			if (buff_barrier3 == true) {
				if ((Time.time - start_buff_barrier_time3) > frontChr.barrier3Time) {
					buff_barrier3 = false;
				}
			}
			// The duration comes from time_to_coin, which SetBuffTimeToCoin computed when the buff
			// was switched on.
			if (buff_to_coin == true) {
				if ((Time.time - start_buff_to_coin) > time_to_coin) {
					buff_to_coin = false;
				}
			}
			// The action mask lasts as long as GetActionBuff returns for the current action type.
			if (buff_actionmask == true) {
				if (((Time.time - start_buff_actionmask_time) > GetActionBuff()) ) {
					// The setter already puts playFSM into InAir. The branches below then
					// overwrite that state for the ending action types.
					buff_actionmask = false;
					if (buff_mag == true) {
						buff_mag = false;
					}

					// Both ending action types take the same steps: the player is set to Damaged,
					// its targets are cleared, it is detached and parked at x=-1000 with core size
					// 30, speed returns to normal acceleration and LAST_SPEED, and any object
					// named BuriBuriSan is destroyed.
					if (GlobalObjects.GameMain.actiontype == ActionType.ACTION_END_1000) {
						GlobalObjects.GameMain.playFSM.state = PlayCharacterFSM.PlayState.Damaged;
						GlobalObjects.GameMain.playFSM.centerG.ClearAllTargets ();
						// Detaching first makes the position set next a world position, not one
						// relative to a former parent.
						GlobalObjects.GameMain.playFSM.transform.parent = null;
						GlobalObjects.GameMain.playFSM.transform.position = new Vector3(-1000, 0, 0);

						GlobalObjects.GameMain.playFSM.chrCore.size = 30 * Vector3.one;

						// 1倍加速終了
						Effect.StopSound("SND_ACTION_MASK");
						// This restores only the acceleration, so the next line restores the speed
						// saved before the boost.
						GamePlay.SetNormalSpeedMode();
						GamePlay.run_speed = GamePlay.LAST_SPEED;

						GameObject buriSan = GameObject.Find ("BuriBuriSan");
						if (buriSan != null) {
							GameObject.Destroy(buriSan);
						}
					} else if (GlobalObjects.GameMain.actiontype == ActionType.ACTION_END_300) {
						GlobalObjects.GameMain.playFSM.state = PlayCharacterFSM.PlayState.Damaged;
						GlobalObjects.GameMain.playFSM.centerG.ClearAllTargets ();
						GlobalObjects.GameMain.playFSM.transform.parent = null;
						GlobalObjects.GameMain.playFSM.transform.position = new Vector3(-1000, 0, 0);

						GlobalObjects.GameMain.playFSM.chrCore.size = 30 * Vector3.one;

						// 1倍加速終了
						Effect.StopSound("SND_ACTION_MASK");
						GamePlay.SetNormalSpeedMode();
						GamePlay.run_speed = GamePlay.LAST_SPEED;

						GameObject buriSan = GameObject.Find ("BuriBuriSan");
						if (buriSan != null) {
							GameObject.Destroy(buriSan);
						}
					} else {
						// Any other action type ends through the state machine's own SetDamaged
						// path.
						GlobalObjects.GameMain.playFSM.SetDamaged (false);
					}
				}
			}
		}


		private bool flag_buff_actionmask;
		private float start_buff_actionmask_time;
		/// <summary>
		/// Returns the action-mask duration in seconds. ACTION_NORMAL uses the front character's
		/// actionKamenTime, or falls through to 1.0 if there is none. Listed types have fixed
		/// values, for example ACTION_START_500 gives 13, and unlisted types give 8.
		/// </summary>
		private float GetActionBuff () {
			float buff_time = 1.0f;
			CharacterData frontChr = GlobalObjects.GameMain.play_deck.GetFrontChracterData();
			ActionType action = GlobalObjects.GameMain.actiontype;
			switch (action) {
			case ActionType.ACTION_NORMAL:
				if (frontChr != null) {
					return frontChr.actionKamenTime;
				}
				break;
			case ActionType.ACTION_END_1000:
				buff_time = 17.0f;
				break;
			case ActionType.ACTION_END_300:
				buff_time = 6.0f;
				break;
			case ActionType.ACTION_START_2000:
				buff_time = 52.0f;
				break;
			case ActionType.ACTION_START_1000:
				buff_time = 26.0f;
				break;
			case ActionType.ACTION_START_500:
				buff_time = 13.0f;
				break;
			case ActionType.ACTION_START_400:
				buff_time = 11.0f;
				break;
			case ActionType.ACTION_START_800:
				buff_time = 22.0f;
				break;
			default:
				buff_time = 8.0f;
				break;
			}
			return buff_time;
		}
		/// <summary>
		/// Setting this false, including from ClearAllBuffs, forces playFSM into InAir whenever a
		/// state machine exists.
		/// </summary>
		public  bool  buff_actionmask {
			set {
				flag_buff_actionmask = value;
				if (flag_buff_actionmask == true) {
					start_buff_actionmask_time = Time.time;

				} else {
					if (GlobalObjects.GameMain.playFSM != null) {
						GlobalObjects.GameMain.playFSM.state = PlayCharacterFSM.PlayState.InAir;
					}
				}
			}
			get { return flag_buff_actionmask; }
		}
		private bool  flag_to_coin;
		private float start_buff_to_coin;
		/// <summary>
		/// The duration is computed before the start time is stamped. ClearAllBuffs does not touch
		/// this flag, so it ends by expiry or by a direct set.
		/// </summary>
		public  bool  buff_to_coin {
			set {
				flag_to_coin = value;
				if (flag_to_coin == true) {
					SetBuffTimeToCoin ();
					start_buff_to_coin = Time.time;
				}
			}
			get { return flag_to_coin; }
		}
		/// <summary>
		/// Duration in seconds. It stays 1 until SetBuffTimeToCoin computes a value.
		/// </summary>
		public float time_to_coin = 1.0f;
		/// <summary>
		/// Derives the time needed to cover 30 units scaled by the character's skill at the current
		/// speed. For example, skill 2 at run_speed 12 gives 30*2/12 = 5 seconds. Without a front
		/// character the previous value stays.
		/// </summary>
		public void SetBuffTimeToCoin() {
			CharacterData frontChr = GlobalObjects.GameMain.play_deck.GetFrontChracterData();
			if (frontChr == null) { return; }
			int skillLv = frontChr.skillLevel;
			float chrSkill = GlobalFunctions.GetChrAddSkill (frontChr.characterID, skillLv);
			float speed = GamePlay.run_speed;
			float baseLength = 30f;
			time_to_coin = (baseLength * chrSkill) / GamePlay.run_speed;
		}

		/// <summary>
		/// Setting buff_actionmask false also changes the player state, so this call needs
		/// GlobalObjects.GameMain to be available. The other setters only store false.
		/// </summary>
		public void ClearAllBuffs() {
			buff_robo = false;
			buff_mag = false;
			buff_hammer = false;
			buff_barrier = false;
			buff_barrier3 = false;
			buff_actionmask = false;
		}
	}

	// ---------------------------------------
	public static bool FirstStart {
		set {
			first_start = value;
		}
		get {
			return first_start;
		}
	}

	// -----

	public static bool isGameOver() {
		return is_gameover;
	}

	public static void ChangeStageSkin(StageSkin skinObj, bool unload = true) {
		skin = skinObj;
		GlobalObjects.UpdateSkinObjs(unload);
	}
	/// <summary>
	/// Flips the current skin between day and night, then reloads the skin objects. skin must
	/// already be set.
	/// </summary>
	public static void ChangeNextStageSkin() {
		skin.SelectNextStage();
		GlobalObjects.UpdateSkinObjs(true);
	}
	/// <summary>
	/// An unknown id fails inside StageSkinManager.GetSkin, whose dictionary lookup throws.
	/// </summary>
	public static void ChangeStageSkin(int skin_id) {
		ChangeStageSkin(StageSkinManager.GetSkin(skin_id));
	}

	public static float run_speed {
		get { return _speed; }
		set { _speed = value; }
	}

	public static float GetSpeedMultiply() {
		return GetSpeedMultiply(speed_lv);
	}

	/// <summary>
	/// Adds 0.1 per level: 1.0 at level 0 or below, then 1.1 to 1.4, and 1.4 for every level from 4
	/// up.
	/// </summary>
	public static float GetSpeedMultiply(int spdLv) {
		if (spdLv <= 0) {
			return 1.0f;
		} else {
			switch(spdLv) {
			case 1: return 1.1f;
			case 2: return 1.2f;
			case 3: return 1.3f;
			case 4: return 1.4f;
			default: return 1.4f;
			}
		}
	}

	/// <summary>
	/// Example: SPEED_STARTUP 8 at level 2 gives 8*1.2 = 9.6.
	/// </summary>
	public static float GetSpeedByLv(int spdLv) {
		return SPEED_STARTUP * GetSpeedMultiply(spdLv);
	}
	/// <summary>
	/// Changes the normal cap that GetRunMaxSpeed returns outside fever and action mask.
	/// </summary>
	public static void UpdateSpeedByLv(int spdLv) {
		SPEED_NORMAL = GetSpeedByLv(spdLv);
		speed_lv = spdLv;
	}


	/// <summary>
	/// Checks run in priority order: fever, then action mask, then normal. It returns 0 without
	/// GameMain, so AddRunSpeed then clamps any positive speed to 0.
	/// </summary>
	public static float GetRunMaxSpeed() {
		if (GlobalObjects.GameMain == null) { return 0; }
		if (GlobalObjects.GameMain.isFeverMode() == true) {
			return SPEED_FEVER_MODE;
		} else if (GlobalObjects.GameMain.isActionMask() == true) {
			return SPEED_MAX;
		}
		return SPEED_NORMAL;
    }

	/// <summary>
	/// The step is doubled before clamping. Example: run_speed 7, spd 1 and a cap of 8 give 9,
	/// which is clamped to 8. Falling below -16 is clamped back to RUN_MAX_BACK_SPEED.
	/// </summary>
	public static float AddRunSpeed(float spd) {
		run_speed += spd * 2;
		if (run_speed > GetRunMaxSpeed()) {
			run_speed = GetRunMaxSpeed();
		} else if (run_speed < RUN_MAX_BACK_SPEED) {
			run_speed = RUN_MAX_BACK_SPEED;
		}
        return run_speed;
    }

	/// <summary>
	/// Only the SPEED_MAX ceiling applies here, with no lower clamp.
	/// </summary>
	public static float AddRunSpeedInLoop(float spd) {
		run_speed += spd * 2;
		if (run_speed > SPEED_MAX) {
			run_speed = SPEED_MAX;
		}
        return run_speed;
	}

	/// <summary>
	/// Sets both values so that Init, which copies SPEED_STARTUP into SPEED_NORMAL, keeps the
	/// chosen start speed of 8 or 12.
	/// </summary>
	public static void SetStartSpeed(bool isNormal) {
		if (isNormal == true) {
			GamePlay.SPEED_STARTUP = 8f;
			GamePlay.SPEED_NORMAL = 8f;
		} else {
			GamePlay.SPEED_STARTUP = 12f;
			GamePlay.SPEED_NORMAL = 12f;
		}
	}

	/// <summary>
	/// Saving is skipped when run_speed already equals SPEED_MAX, so a repeated max boost keeps the
	/// pre-boost speed in LAST_SPEED.
	/// </summary>
	public static void SetFullSpeedMode(bool is_fever = false) { // upper speed
		if (run_speed != SPEED_MAX) {
			LAST_SPEED = run_speed;
        }
		RUN_ACCL = SPEED_ACCL_FEVER;
		run_speed = (is_fever == true) ? SPEED_FEVER_MODE : SPEED_MAX;
	}
	/// <summary>
	/// Leaves run_speed unchanged, so callers restore the speed themselves.
	/// </summary>
	public static void SetNormalSpeedMode() {
		RUN_ACCL = SPEED_ACCL_NORMAL;
	}

    /// <summary>
    /// Anything that is set and is not a trap, enemy or trigger counts, so coins, scores, letters
    /// and skill items all qualify.
    /// </summary>
    public static bool isPlayerItem(StageObjectType it) {
        return (!(it == StageObjectType.NOT_SET) && !isTrap(it) && !isEnemy(it)&& !isTrigger(it));
   	}
	public static bool isTrap(StageObjectType it) {
		return it == StageObjectType.TRAP1 || it == StageObjectType.TRAP2 || it == StageObjectType.TRAP3 || it == StageObjectType.TRAP4 || it == StageObjectType.TRAP_FLOAT || it == StageObjectType.TRAP_FIRE || it == StageObjectType.SKY_TRAP1 || it == StageObjectType.SKY_TRAP2 || it == StageObjectType.SKY_TRAP3 || it == StageObjectType.TRAP_ELEC;
	}
	public static bool isTrigger(StageObjectType it) {
		// Range checks like this one rely on StageObjectType's declaration order, so reordering
		// that enum changes which values match.
		return (it >= StageObjectType.POWER_SCOOTER && it <= StageObjectType.SPIKE_TRIGGER) || it == StageObjectType.FIRE_TRAP || it == StageObjectType.MOTO_TRAP || it == StageObjectType.METEORITE_TRAP;
	}

	public static bool isEnemy(StageObjectType it) {
		return it == StageObjectType.ENEMY9;
	}

	public static bool isCoinItem(StageObjectType it) {
		return it >= StageObjectType.COIN1 && it <= StageObjectType.COIN15;
	}

	public static bool isScoreItem(StageObjectType it) {
		return it >= StageObjectType.SCORE10_1 && it <= StageObjectType.SCORE10_41;
	}

	public static bool isChipItem(StageObjectType it) {
		return it == StageObjectType.PETCHIP;
	}

   	/// <summary>
   	/// Candy is the SCORE10_5 to SCORE10_8 slice of score group 1.
   	/// </summary>
   	public static bool isCandyItem(StageObjectType it) {
		return it >= StageObjectType.SCORE10_5 && it <= StageObjectType.SCORE10_8;
	}

   	/// <summary>
   	/// Sweets are the SCORE10_21 to SCORE10_24 slice of score group 5.
   	/// </summary>
   	public static bool isSweetItem(StageObjectType it) {
		return it >= StageObjectType.SCORE10_21 && it <= StageObjectType.SCORE10_24;
	}

   	public static bool isCakeItem(StageObjectType it) {
		return it == StageObjectType.SCORE10_1 || it == StageObjectType.SCORE10_2;
	}

   	public static bool isScoreItem_Group1(StageObjectType it) {
		return it >= StageObjectType.SCORE10_1 && it <= StageObjectType.SCORE10_10;
	}

   	public static bool isScoreItem_Group3(StageObjectType it) {
		return it >= StageObjectType.SCORE10_11 && it <= StageObjectType.SCORE10_20;
	}

   	public static bool isScoreItem_Group5(StageObjectType it) {
		return it >= StageObjectType.SCORE10_21 && it <= StageObjectType.SCORE10_30;
	}

   	public static bool isScoreItem_Group10(StageObjectType it) {
		return it >= StageObjectType.SCORE10_31 && it <= StageObjectType.SCORE10_39;
	}

   	public static bool isLetterItem(StageObjectType it) {
		return it >= StageObjectType.LETTER_A && it <= StageObjectType.LETTERT;
	}

   	public static bool isDestroyableItem(StageObjectType it) {
		return isLetterItem(it) || isScoreItem(it) || isCoinItem(it);
	}

   	public static bool isSkillItem(StageObjectType it) {
		return it == StageObjectType.ITEM_MAGNETIC || it == StageObjectType.ITEM_BARRIER || it == StageObjectType.ITEM_BARRIER3 || it == StageObjectType.ITEM_CLOUD;
	}
  	/// <summary>
  	/// All letters are recyclable, as are scores from SCORE10_1 to SCORE10_30 and every coin except
  	/// COIN15. Every other type is not.
  	/// </summary>
  	public static bool isRecycleItem(StageObjectType it) {
		bool result = false;
		if (isLetterItem(it) == true) {
			result = true;
		} else if (isScoreItem(it) == true) {
			result = (it >= StageObjectType.SCORE10_1 && it <= StageObjectType.SCORE10_30) || it == StageObjectType.SCORE10_10 || it == StageObjectType.SCORE10_11;
		} else if (isCoinItem(it) == true) {
			result = it != StageObjectType.COIN15;
		}
		return result;
    }

    // ------------

    public static bool IsActionMask() {
        // Reads playFSM directly, so GameMain and its state machine must exist.
        return GlobalObjects.GameMain.playFSM.state == PlayCharacterFSM.PlayState.ActionMaskRun ||
            GlobalObjects.GameMain.playFSM.state == PlayCharacterFSM.PlayState.BuriburiRun;
    }

    public static bool IsSpaceItem(StageObjectType objType) {
        return objType == StageObjectType.SKY_TRAP1 || objType == StageObjectType.SKY_TRAP2 ||
            objType == StageObjectType.SKY_TRAP3 || objType == StageObjectType.TRAP_FIRE ||
            objType == StageObjectType.TRAP4 || objType == StageObjectType.TRAP_FLOAT;
    }

    // 破壊しないアイテム判定
    public static bool CheckNotDestroy(StageObjectType objType) {
        // The final comparison covers every enum value from JUMP_TRIGGER_COIN upward.
        return objType == StageObjectType.SCORE10_6 || objType == StageObjectType.TRAP_JUMP ||
            objType == StageObjectType.TERMINAL || objType == StageObjectType.TRAP_JUMP_PORTAL || 
            objType == StageObjectType.TRAP_FLY_TO_SPACE || objType == StageObjectType.FLAG ||
			objType >= StageObjectType.JUMP_TRIGGER_COIN;
    }
	public static bool isProtal(StageObjectType it) {
		return it == StageObjectType.TRAP_JUMP_PORTAL || it == StageObjectType.TRAP_FLY_TO_SPACE ||
            it == StageObjectType.TRAP_JUMP_TO_WATER || it == StageObjectType.TRAP_FLY_TO_SPACE_BOSS;
	}
	/// <summary>
	/// Takes a raw type code and matches 900 to 999 inclusive.
	/// </summary>
	public static bool isTutorialPoint(int typeCode) {
		return typeCode >= 900 && typeCode < 1000;
	}

    // ------------

    public static void Stop() {
    	// Scrolling is disabled before pausing. Play undoes both in reverse order.
    	StopScroll();
    	GameApp.Pause();
		GlobalFunctions.Log ("--- Game Stop ---");
    }

    public static void Play() {
    	GameApp.Resume();
        GameApp.ResumeTime();
    	StartScroll();

		GlobalFunctions.Log ("--- Game Play ---");
    }

    public static bool isEnableScroll() { return enable_scroll;  }
    public static void   StopScroll() { enable_scroll = false; }
    public static void   StartScroll() { enable_scroll = true; }

    public static float gameover_time = 0;

    /// <summary>
    /// Repeated calls are ignored, so gameover_time keeps the time of the first call.
    /// </summary>
    public static void   GameOver() {
        if (is_gameover == true) {
            return;
        }
        gameover_time = Time.time;
    	is_gameover = true;
    }


    /// <summary>
    /// Init must precede InitSkin because Init loads the skin data that InitSkin selects from.
    /// </summary>
    void Awake () {
		GlobalObjects.Init(this);
	   	Init();
    	InitSkin();
    }

	// Use this for initialization
	void Start () {
    	GameApp.Resume();
    	// Seeds from elapsed milliseconds, for example Time.time 2.5 gives seed 2500. The skin
    	// pick in Awake has already drawn a random number before this seed is set.
    	Random.seed = ((int)(Time.time * 1000));
	}

	// Update is called once per frame
	void Update () {
		// No buff expiry checks run while the game is paused.
		if (GameApp.isPaused() == false) {
			stage_buff.CheckBuffTimes();
		}
	}

    public static bool active_fall_trap = false;

	public static bool isLevelEnd = false;

	/// <summary>
	/// Resets run state to its start values but leaves skin, boss_mode and the speed constants
	/// untouched. The MapData/map_skin text asset must exist, because its text is read without a
	/// null check.
	/// </summary>
	public static void Init() {
		SPEED_NORMAL  = SPEED_STARTUP;
		run_speed = 0f;
		speed_lv = 0;
    	is_gameover = false;
    	enable_scroll = true;
		first_start = true;
		space_mode = false;
		Portal.jumpping = false;
		stage_buff.ClearAllBuffs();

		TextAsset asset = Resources.Load("MapData/map_skin", typeof(TextAsset)) as TextAsset;
		StageSkinManager.Load(asset.text);
		SetGlobalGravity (GravityType.NORMAL);
	}

    /// <summary>
    /// Clearing skin first makes SelectRandomSkin start from STAGE_ID_MACHI instead of the previous
    /// skin. false is passed through to UpdateSkinObjs.
    /// </summary>
    public static void InitSkin() {
    	skin = null;
    	ChangeStageSkin (StageSkinManager.SelectRandomSkin(), false);
    }

	/// <summary>
	/// Unlimited jumping is enabled only for SPACE. NORMAL and any unlisted value get strong
	/// gravity, while space and water share -100 and differ only in g_effect.
	/// </summary>
	public static void SetGlobalGravity(GravityType gt) {
		ChrInfo.unlimited_jump = (gt == GravityType.SPACE);
		switch(gt) {
		case GravityType.NORMAL:
		default:
			Physics.gravity = new Vector3(0, -3050, 0);
			ChrInfo.g_effect = 1.04f;
			break;
		case GravityType.SPACE:
			Physics.gravity = new Vector3(0, -100, 0);
			ChrInfo.g_effect = 0.12f;
			break;
		case GravityType.WATER:
			Physics.gravity = new Vector3(0, -100, 0);
			ChrInfo.g_effect = 0.2f;
			break;
		}
	}
}

/// <summary>
/// One stage skin's settings. bg_day and bg_night map "sky" and "middle" to background info, and
/// bg_night stays empty for skins without night data.
/// </summary>
public class StageSkin {
	public string name;
	public int    id;

	public Dictionary<string, StageBgInfo> bg_day   = new Dictionary<string, StageBgInfo>();
	public Dictionary<string, StageBgInfo> bg_night = new Dictionary<string, StageBgInfo>();

	public string collectionName;
	public string trapAniLibName;
	public string trapObjName;
	public GravityType gravityType;

	/// <summary>
	/// Static, so the day or night choice is shared by every skin and survives skin changes. Its
	/// values match StageSkinManager's STAGE_TIME constants.
	/// </summary>
	public static int stage_time = 0; // 0:day, 2:night

	public StageSkin() {
		GlobalFunctions.Log ("Stage Time: " + stage_time);
	}

	public GravityType GetGravityPreset() {
		return gravityType;
	}

	/// <summary>
	/// Always reads the day entry, whatever stage_time is.
	/// </summary>
	public Vector3 GetPos_SkinMiddleBG() {
		return bg_day ["middle"].pos;
	}

	public Vector3 GetPos_BG() {
		return bg_day ["sky"].pos;
	}

	/// <summary>
	/// At night this returns a fixed parsed colour instead of the night sky colour.
	/// </summary>
	public Color GetCamaraSolidColor() {
		if (stage_time == 0) {
			return bg_day ["sky"].color;
		}
		return NGUITools.ParseColor ("020327");
	}

	/// <summary>
	/// Without night data it forces day and returns 0. Otherwise it toggles 0 and 2, and any other
	/// value resets to 0.
	/// </summary>
	public int SelectNextStage() {
		if (bg_night.Count < 1) { return (stage_time = 0); }
		if (stage_time == 0) {
			stage_time = 2;
		} else if (stage_time == 2) {
			stage_time = 0;
		} else {
			stage_time = 0;
		}
		GlobalFunctions.Log ("Select Stage Time: " + stage_time);
		return stage_time;
	}

	/// <summary>
	/// Ids 1, 3 and 4 map to their own names, and any other id, including 2, maps to land_2. Skins
	/// with night data get the time tag appended, for example id 3 at night gives "land_3_n".
	/// </summary>
	public string GetImageName_LANDS(int img_id) {
		string land_name = "land_2";
		if (img_id == 1) {
			land_name = "land_1";
		} else if (img_id == 3) {
			land_name = "land_3";
		} else if (img_id == 4) {
			land_name = "land_4";
		}
		if (bg_night.Count < 1) {
			return land_name;
		}
		return land_name + GetTimeTag (stage_time);
	}

	public string GetTimeTag() {
		return GetTimeTag (stage_time);
	}

	/// <summary>
	/// Only STAGE_TIME_NIGHT gets a suffix. Day, twilight and any other value give an empty tag.
	/// </summary>
	public static string GetTimeTag(int time_id) {
		switch (time_id) {
		case StageSkinManager.STAGE_TIME_NIGHT:
			return "_n";
		case StageSkinManager.STAGE_TIME_DAY:
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Uses the night pattern only when night data exists and the current time is night.
	/// </summary>
	public List<BgPartInfo> GetBgPattern(string bg_type) {
		if (bg_night.Count < 1) {
			return bg_day[bg_type].pattern;
		}
		else if (stage_time == StageSkinManager.STAGE_TIME_NIGHT) {
			return bg_night[bg_type].pattern;
		} else {
			return bg_day[bg_type].pattern;
		}
	}
}
