/*
 * Moves a companion pet alongside the scrolling player. Init reads the pet's type from PetManager,
 * which makes it a running pet driven by gravity or a flying pet that is kinematic, and sets its
 * start position. Update moves it only while it is kinematic, and FixedUpdate acts only while it
 * is not, so SetUseGravity decides which of the two runs. The state property raises state_changed,
 * which the coroutine loop started in OnEnable reads. OnEnable runs before Start, so the first
 * state coroutine begins before Init has set petType.
 */
using UnityEngine;

public partial class PetFSM : MonoBehaviour
{
	public enum PlayState
	{
		Run,
		InAir,
		SaveChr
	}

	public enum PetType
	{
		RUN,
		FLY
	}

	public int petId = 1;

	private const int standardX = 200;

	private PlayState current_state = PlayState.InAir;

	private Vector3 lastPos;

	private int offsetX = 50;

	private Transform _cachedTransform;

	private Rigidbody _cachedRigibody;

	private PetType petType;

	/// <summary>
	/// Set by the state setter, cleared by FSM_Main, and checked by each state coroutine so it can
	/// exit early.
	/// </summary>
	private bool state_changed;

	private bool intialized;

	/// <summary>
	/// Starts at float.MaxValue, so until Jump records a height, a running pet in InAir returns to
	/// Run on its first frame.
	/// </summary>
	private float startJumpY = float.MaxValue;

	private GameObject shadow;

	private float scroll_speed;

	private float scroll_dis;

	private Vector3 pos;

	private float off;

	private float spd_x;

	private bool print;

	public Transform cachedTransform
	{
		get
		{
			if (_cachedTransform == null)
			{
				_cachedTransform = base.transform;
			}
			return _cachedTransform;
		}
	}

	public Rigidbody cachedRigibody
	{
		get
		{
			if (_cachedRigibody == null)
			{
				_cachedRigibody = base.rigidbody;
			}
			return _cachedRigibody;
		}
	}

	public PlayState state
	{
		get
		{
			return current_state;
		}
		set
		{
			// Writes are ignored until GameMain.ready. Setting the current value again sets
			// state_changed to false and drops a pending change.
			if (GlobalObjects.GameMain.ready)
			{
				bool flag = current_state != value;
				current_state = value;
				state_changed = flag;
			}
		}
	}

	private void Start()
	{
		Init();
	}

	private void OnEnable()
	{
		StartCoroutine(FSM_Main());
	}

	private bool isPause
	{
		get
		{
			return GamePlay.isEnableScroll() || GameApp.isPaused();
		}
	}

	private void Update()
	{
		// Example with run_speed 1 and speed_axi 8: a pet 100 left of center moves at 88/8 = 11 to
		// catch up, while a pet more than 50 + offsetX = 100 to the right moves at the plain 8/8 =
		// 1.
		if (GamePlay.isEnableScroll() && cachedRigibody.isKinematic && !GameApp.isPaused() && GamePlay.run_speed != 0f)
		{
			scroll_dis = cachedTransform.position.x - GameCamera.S.center;
			if (scroll_dis < -80f)
			{
				scroll_speed = GamePlay.run_speed * (float)(GamePlay.speed_axi + 80) / 8f;
			}
			else if (scroll_dis < -30f)
			{
				scroll_speed = GamePlay.run_speed * (float)(GamePlay.speed_axi + 16) / 8f;
			}
			else if (scroll_dis < 0f)
			{
				scroll_speed = GamePlay.run_speed * (float)(GamePlay.speed_axi + 16) / 8f;
			}
			else if (scroll_dis < (float)offsetX)
			{
				scroll_speed = GamePlay.run_speed * (float)(GamePlay.speed_axi + 13) / 8f;
			}
			else if (scroll_dis < 10f + (float)offsetX)
			{
				scroll_speed = GamePlay.run_speed * (float)(GamePlay.speed_axi + 11) / 8f;
			}
			else if (scroll_dis < 30f + (float)offsetX)
			{
				scroll_speed = GamePlay.run_speed * (float)(GamePlay.speed_axi + 8) / 8f;
			}
			else if (scroll_dis < 50f + (float)offsetX)
			{
				scroll_speed = GamePlay.run_speed * (float)(GamePlay.speed_axi + 6) / 8f;
			}
			else
			{
				scroll_speed = GamePlay.run_speed * (float)GamePlay.speed_axi / 8f;
			}
			if (GamePlay.space_mode)
			{
				scroll_speed *= GamePlay.MULTIPLY_SPD_IN_SPACE;
			}
			cachedTransform.Translate(scroll_speed * Time.deltaTime, 0f, 0f);
		}
	}

	private void FixedUpdate()
	{
		if (cachedRigibody.isKinematic)
		{
			return;
		}
		if (GlobalObjects.GameMain.playFSM != null)
		{
			if (GameApp.isPaused())
			{
				cachedRigibody.velocity = Vector2.zero;
			}
			else
			{
				if (GamePlay.isEnableScroll())
				{
					if (!GlobalObjects.GameMain.playFSM.cachedRigibody.isKinematic)
					{
						// The player has physics: a pet more than 30 off runPetCenter is snapped
						// back on x, one below y 410 is lifted to y 460, and otherwise its x
						// velocity matches the scroll speed while its y velocity is kept.
						off = cachedTransform.position.x - GameCamera.S.runPetCenter;
						if (Mathf.Abs(off) > 30f)
						{
							CheckPosStandard();
						}
						else if (cachedTransform.position.y < 410f)
						{
							CheckPosStandard(false);
						}
						else
						{
							spd_x = GamePlay.run_speed * (float)GamePlay.speed_axi / 8f;
							spd_x = ((!GamePlay.space_mode) ? spd_x : (GamePlay.MULTIPLY_SPD_IN_SPACE * spd_x));
							cachedRigibody.velocity = new Vector2(spd_x, cachedRigibody.velocity.y);
						}
					}
					else if (Mathf.Abs(off) > 80f || cachedTransform.position.y < 420f)
					{
						GlobalObjects.GameStage.ResetGround();
						SetUseGravity(false);
						Vector3 vector = cachedTransform.position;
						vector.x = GameCamera.S.runPetCenter;
						vector.y = 460f;
						cachedTransform.position = vector;
						SetUseGravity();
					}
					else
					{
						spd_x = GamePlay.run_speed * (float)GamePlay.speed_axi / 8f;
						spd_x = ((!GamePlay.space_mode) ? spd_x : (GamePlay.MULTIPLY_SPD_IN_SPACE * spd_x));
						cachedRigibody.velocity = new Vector2(spd_x, cachedRigibody.velocity.y);
					}
				}
				// At level end, gravity is forced on and x velocity is set to 120, whatever the
				// branch above did.
				if (GamePlay.isLevelEnd)
				{
					SetUseGravity();
					cachedRigibody.velocity = new Vector3(120f, cachedRigibody.velocity.y, 0f);
				}
				else if (!GamePlay.isEnableScroll() && !cachedRigibody.isKinematic)
				{
					cachedRigibody.velocity = Vector3.zero;
				}
			}
		}
		else
		{
			cachedRigibody.velocity = Vector2.zero;
		}
	}

	public void Init()
	{
		if (!intialized)
		{
			PetModel petModel = PetManager.S.dic[petId];
			if (petModel == null)
			{
				Debug.LogError("config is error " + petId);
			}
			// Type 0 gives Run and PetType.RUN; any other value gives InAir and PetType.FLY.
			state = ((petModel.type == 0) ? PlayState.Run : PlayState.InAir);
			petType = (PetType)((petModel.type != 0) ? 1 : 0);
			state_changed = false;
			InitPos();
			SetUseGravity(petType == PetType.RUN);
		}
		intialized = true;
	}

	private void InitPos()
	{
		GameMainFSM gameMain = GlobalObjects.GameMain;
		// A running pet starts at runPetCenter, 30 below base_y. A flying pet starts 50 right of
		// the camera center and 200 above base_y.
		float x = ((petType == PetType.RUN) ? GameCamera.S.runPetCenter : (GameCamera.S.center + 50f));
		float y = ((petType != PetType.RUN) ? (gameMain.base_y + 200f) : (gameMain.base_y - 30f));
		cachedTransform.position = new Vector3(x, y, gameMain.base_z);
	}

	private void ShowShadow(bool show)
	{
	}

	private void CheckPosStandard(bool isX = true)
	{
		// The pet is kinematic during the move and then left non-kinematic with gravity on.
		SetUseGravity(false);
		Vector3 vector = cachedTransform.position;
		if (isX)
		{
			vector.x = GameCamera.S.runPetCenter;
		}
		else
		{
			vector.y = 460f;
		}
		cachedTransform.position = vector;
		SetUseGravity();
	}

	public void Jump(float y)
	{
		// InAir compares the pet's height with this value to decide when a running pet has landed.
		startJumpY = cachedTransform.position.y;
		Jump(new Vector2(0f, y));
	}

	private void Jump(Vector2 speed)
	{
		ShowShadow(false);
		// Acts only in Run, so a call while InAir or SaveChr does nothing.
		if (state == PlayState.Run)
		{
			if (cachedRigibody.isKinematic)
			{
				SetUseGravity();
			}
			base.rigidbody.velocity = new Vector3(speed.x, speed.y, 0f);
			state = PlayState.InAir;
		}
	}

	/// <summary>
	/// true means the pet is driven by physics in FixedUpdate; false means it is kinematic and
	/// moved by Update's Translate.
	/// </summary>
	public void SetUseGravity(bool flag = true)
	{
		cachedRigibody.isKinematic = !flag;
		cachedRigibody.useGravity = flag;
	}
}
