/*
 * Drives the loading screen label and starts the next scene. Every 0.3 seconds Update redraws the
 * text with 0 to 3 trailing dots. Until loading begins, it also checks whether next_load_scene is
 * set and at least 1.2 seconds have passed since Start; once both hold, it loads that scene
 * asynchronously, only once. The static loading_ui_root, found by name at Start, is destroyed
 * later through ReleaseLoadingUI.
 */
using UnityEngine;

public class Loading : MonoBehaviour {

	private float load_start_time;
    private float time_delta;
    private int loading_cnt;
    private bool start_load;

    public static GameObject loading_ui_root;
    public static string next_load_scene;

	// Use this for initialization
	void Start () {
		
		load_start_time = Time.time;
        time_delta = 0f;
        loading_cnt = 0;
        start_load = false;

        loading_ui_root = GameObject.Find("LoadingUI_ROOT");
        // Restores normal time, since Update's timer adds scaled deltaTime and would not advance
        // at a time scale of 0.
        Time.timeScale = 1f;

	}
	
	// Update is called once per frame
	void Update () {
	
		time_delta += Time.deltaTime;

        if(time_delta > 0.3f)
        {
            time_delta = 0f;
            string tmp = "努力加载中 ";

            for(int i=0; i<loading_cnt; i++)
            {
                tmp += ".";
            }
            gameObject.GetComponent<UILabel>().text = tmp;
            loading_cnt = (loading_cnt + 1) % 4;

            if (!start_load)
            {
                CheckLoadScene();
            }
        }
	
	}

    void CheckLoadScene()
    {
        if (next_load_scene == null || next_load_scene.Length < 1)
            return;


        if (Time.time - load_start_time >= 1.2f)
        {
            start_load = true;
            
            System.GC.Collect();

            GlobalFunctions.Log("LoadLevelAsync: " + next_load_scene);
            Application.LoadLevelAsync(next_load_scene);
        }
    }

    public static void ReleaseLoadingUI()
    {
        if (loading_ui_root != null)
        {
            GameObject.Destroy(loading_ui_root);
            loading_ui_root = null;
        }
    }
}
