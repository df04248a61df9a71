/*
 * Measures frame rate and also runs the global timers: it refills crayons once per second of
 * unscaled time, flips the limited-pay type on a frame counter, and periodically sends logs. The
 * two countdowns are static, so they persist across instances.
 */
using UnityEngine;

public class ShowFPS : MonoBehaviour
{
    public float f_UpdateInterval = 0.5f;
    private float f_LastInterval;
    private int i_Frames ;
    private float f_Fps;
	
	/// <summary>
	/// Seconds until the next crayon; UpdateCray decrements it once per second.
	/// </summary>
	public static int leftTime = 300;
	/// <summary>
	/// Decremented once per frame, not per second.
	/// </summary>
	public static int limitPayLeftTime = 216000;

    void Start()
    {
        f_LastInterval = Time.realtimeSinceStartup;
        i_Frames = 0;
		
		GlobalFunctions.CheckCray();
		TaskMgr.S.RefreshTask();
		UserData userD = UserData.Instance; //セーブデータの読み込み
    }

    void OnGUI()
    {
		// Sends at most once every 360 frames, and only when connected, when no send is running
		// and outside the Main scene. The isSending check also covers OnGUI being called several
		// times in one frame.
		if( Time.frameCount % 360 == 8 && GameServer.checkConnection() && PLog.isSending == false 
			&& Application.loadedLevelName != "Main" )
		{
			StartCoroutine(PLog.Send());
		}
    }
	
	private float crayTick = 0f;
	void Update()
	{
		i_Frames++;
		UpdateLimitPayTime();
		//定期的なクレヨンの更新
		crayTick += Time.unscaledDeltaTime;
		if (crayTick >= 1f) {
			// Subtracting one second instead of resetting to zero keeps the remainder, so the
			// ticks do not drift.
			crayTick -= 1f;
			UpdateCray();
		}
		
		if (Time.realtimeSinceStartup > f_LastInterval + f_UpdateInterval) {
            // Frames counted divided by the real time elapsed; for example, 30 frames over 0.5
            // seconds gives 60.
            f_Fps = i_Frames / (Time.realtimeSinceStartup - f_LastInterval);
            i_Frames = 0;
            f_LastInterval = Time.realtimeSinceStartup;
        }
	}
	
	void UpdateCray(){
		leftTime--;
		// At zero a crayon is added only while below the cap of 5, and the countdown restarts at
		// 300 either way.
		if(leftTime <= 0){
			if(UserData.Instance.baseData.crayonNum < 5){
				UserData.Instance.baseData.crayonNum++;
				UserData.Instance.RefreshBase();
			}
			leftTime = 300;
		}
		
		if(MainMenuCommon.S != null){
			// The countdown is shown only while crayons are below the cap; at the cap the label is
			// blanked.
			if(UserData.Instance.baseData.crayonNum < 5){
				MainMenuCommon.S.timeLabel.text = ParseTime();
			} else {
				MainMenuCommon.S.timeLabel.text = string.Empty;
			}
		}
	}
	
	void UpdateLimitPayTime(){
		limitPayLeftTime--;
		if(limitPayLeftTime <= 0){
			limitPayLeftTime = 216000;
			
			// Switches between 1 and 2; any value other than 1 becomes 1.
			if(UserData.Instance.exData1.limitPayType == 1){
				UserData.Instance.exData1.limitPayType = 2;
			} else {
				UserData.Instance.exData1.limitPayType = 1;
			}
			UserData.Instance.RefreshBase();
		}
	}
	
	/// <summary>
	/// Formats leftTime as a zero-padded mm:ss string; for example, 125 becomes "02:05".
	/// </summary>
	string  ParseTime(){
		int tmp1 = leftTime % 60;
		string s = tmp1 < 10 ? "0" + tmp1 : tmp1.ToString();
		
		int tmp2 = leftTime /60;
		string m = tmp2 < 10 ? "0" + tmp2 : tmp2.ToString();
		
		return m+":"+s;
	}
	
}
