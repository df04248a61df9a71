/*
 * Plays a scripted intro of backgrounds and popup images, then leaves for the next game scene.
 * Start parses a JSON TextAsset into a queue of OpeningScene steps and shows the first. Each
 * frame, Update treats the head of the queue as the current step, runs its scroll effect while its
 * delay lasts and then dequeues it; a mouse click skips ahead at once. PlayScene applies a step to
 * the shared background renderer or to new popup objects kept in popImgs, or clears those popups,
 * or ends the opening, and resets lastBgUpdate, the time from which the step's delay is counted.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;



public class ShowOpening : MonoBehaviour {
    public string path = "Opening";
    public TextAsset scene_script;
    SpriteRenderer spr_bg;
    float lastBgUpdate;
    List<OpeningScene> scenes = new List<OpeningScene>();
    List<SpriteRenderer> popImgs = new List<SpriteRenderer>();

	// Use this for initialization
	void Start () {
        spr_bg = transform.FindChild("SceneBG").GetComponent<SpriteRenderer>();
        ParseSceneScript();
        // Assumes the script produced at least one step, since the first is played without a count
        // check.
        PlayScene(scenes[0]);
	}
	
	// Update is called once per frame
	void Update () {
        if (scenes == null || scenes.Count < 1)
            return;

        OpeningScene scene = scenes[0];
        if (Input.GetMouseButtonDown(0))
        {
            PlayNextScene();
        }
        else if (scene.delay < 0 || (Time.time - lastBgUpdate) <= scene.delay)
        {
            PlayEffect(scene);
        }
        else
        {
            PlayNextScene();
        }
	}

    void PlayEffect(OpeningScene scene)
    {
        OpeningSceneEffect effect = scene.effect;
        switch (effect)
        {
            case OpeningSceneEffect.SCROLL_UP:
                // The background moves up spd units per frame, so its speed depends on the frame
                // rate. Once it reaches limit_pos.y the delay is set to 0, which ends the step on
                // the next Update even if its delay was negative.
                if (spr_bg.transform.localPosition.y >= scene.limit_pos.y)
                {
                    scene.delay = 0;
                }
                else
                    spr_bg.transform.Translate(0, scene.spd, 0);
                break;
        }
    }

    Sprite LoadSprite(string name)
    {
        return  Resources.Load<Sprite>(path + "/" + name);
    }

    void ParseSceneScript()
    {
        if (scene_script == null)
            return;

        GlobalFunctions.Log(scene_script.text);
        // The text must be a JSON array whose elements are all objects; each object becomes one
        // step, in array order.
        List<object> list = Json.Deserialize(scene_script.text) as List<object>;
        foreach (IDictionary<string, object> node in list)
        {
            OpeningScene scene = new OpeningScene();
            if(node.ContainsKey(OpeningScene.ATTR_TYPE))
            {
                string str_type = node[OpeningScene.ATTR_TYPE].ToString();
                if(str_type.Equals(OpeningScene.ATTR_TYPE_POPUP))
                {
                    scene.type = OpeningScene.ImgType.POPUP;
                }
                else if(str_type.Equals(OpeningScene.ATTR_TYPE_CLEAR))
                {
                    scene.type = OpeningScene.ImgType.CLEAR;
                }
                else if (str_type.Equals(OpeningScene.ATTR_TYPE_END))
                {
                    scene.type = OpeningScene.ImgType.END;
                }
            }
            // A step of any type other than end or clear must have an img key, because that key is
            // read without a ContainsKey check.
            if (scene.type != OpeningScene.ImgType.END && scene.type != OpeningScene.ImgType.CLEAR)
                scene.img = node[OpeningScene.ATTR_IMAGE].ToString();
            if(node.ContainsKey(OpeningScene.ATTR_DELAY))
                scene.delay = JsonUtil.ParseFloat(node[OpeningScene.ATTR_DELAY], 0);
            if(node.ContainsKey(OpeningScene.ATTR_X))
                scene.position.x = JsonUtil.ParseFloat(node[OpeningScene.ATTR_X], 0);
            if(node.ContainsKey(OpeningScene.ATTR_Y))
                scene.position.y = JsonUtil.ParseFloat(node[OpeningScene.ATTR_Y], 0);
            if (node.ContainsKey(OpeningScene.ATTR_Z))
                scene.position.z = JsonUtil.ParseFloat(node[OpeningScene.ATTR_Z], 0);
            
            if(node.ContainsKey(OpeningScene.ATTR_BG_SCROLL))
            {
                scene.effect = OpeningSceneEffect.SCROLL_UP;
                scene.spd = JsonUtil.ParseFloat(node[OpeningScene.ATTR_BG_SCROLL], 0);
                // A scroll_up step must also carry limit_y, which is read unchecked.
                scene.limit_pos.y = JsonUtil.ParseFloat(node["limit_y"], 0);
            }

            if(node.ContainsKey(OpeningScene.ATTR_EFFECT_SCROLL))
            {
                scene.tweenPos.enable = true;
                scene.tweenPos.duration = JsonUtil.ParseFloat(node[OpeningScene.ATTR_EFFECT_SCROLL], 0);
                // Copies the position already parsed, so the x, y and z reads above must come
                // before this line. limit_x and limit_y then replace parts of the end point, and
                // any axis not given stays where the popup starts.
                scene.tweenPos.to = scene.position;
                if (node.ContainsKey("limit_x"))
                    scene.tweenPos.to.x = JsonUtil.ParseFloat(node["limit_x"], 0);
                if (node.ContainsKey("limit_y"))
                    scene.tweenPos.to.y = JsonUtil.ParseFloat(node["limit_y"], 0);
            }
            if (node.ContainsKey(OpeningScene.ATTR_EFFECT_BLINK))
            {
                scene.blink.enable = true;
                scene.blink.blink_spd = JsonUtil.ParseFloat(node[OpeningScene.ATTR_EFFECT_BLINK], 0);
            }

            if (node.ContainsKey(OpeningScene.ATTR_EFFECT_ROTATION))
            {
                scene.tweenRot.enable = true;
                scene.tweenRot.duration = JsonUtil.ParseFloat(node[OpeningScene.ATTR_EFFECT_ROTATION], 0);
            }
            scenes.Add(scene);
        }

        
    }


    void PlayNextScene()
    {
        // Drops the current step. When none remain, Update returns early from then on and the last
        // images stay on screen.
        scenes.RemoveAt(0);
        if (scenes.Count > 0)
        {
            PlayScene(scenes[0]);
        }
    }

    void PlayScene(OpeningScene scene)
    {
        if (scene.type == OpeningScene.ImgType.END)
        {
            GoNext();
        }
        else if(scene.type == OpeningScene.ImgType.POPUP)
        {
            GameObject popup = new GameObject();
            popup.transform.parent = transform;
            // Each popup gets the background's local scale and is kept in popImgs so that a later
            // clear step can destroy it.
            popup.transform.localScale = spr_bg.transform.localScale;
            SpriteRenderer spr = popup.AddComponent<SpriteRenderer>();
            popImgs.Add(spr);
            spr.sprite = LoadSprite(scene.img);
            spr.transform.localPosition = scene.position;
            GlobalFunctions.Log(scene.img);

            if (scene.tweenPos.enable)
            {
                TweenPosition tweenpos = popup.AddComponent<TweenPosition>();
                tweenpos.from = scene.position;
                tweenpos.to = scene.tweenPos.to;
                tweenpos.duration = scene.tweenPos.duration;
                
                tweenpos.Play(true );
            }
            if (scene.blink.enable)
            {
                BlinkSprite blink = popup.AddComponent<BlinkSprite>();
                blink.blink_delay = scene.blink.blink_spd;
                blink.start_blink = true;
            }

            if (scene.tweenRot.enable)
            {
                TweenRotation trot = popup.AddComponent<TweenRotation>();
                // Swings back and forth between 10 and -10 degrees about z, using the scripted
                // duration.
                trot.from.z = 10;
                trot.to.z = -10;
                trot.duration = scene.tweenRot.duration;
                trot.style = UITweener.Style.PingPong;
                trot.Play(true);
            }
            // Restarting the timer here makes the step's delay count from the moment the popup was
            // shown.
            lastBgUpdate = Time.time;
        }
        else if (scene.type == OpeningScene.ImgType.CLEAR)
        {
            foreach (SpriteRenderer spr in popImgs)
            {
                Destroy(spr.gameObject);
            }
            GlobalFunctions.Log("Clear!!");
            popImgs.Clear();
            lastBgUpdate = Time.time;
        }
        else
        {
            spr_bg.sprite = LoadSprite(scene.img);
            spr_bg.transform.localPosition = scene.position;
            GlobalFunctions.Log(scene.img);

            lastBgUpdate = Time.time;
        }
    }

    void Destory()
    {
        GlobalFunctions.Log("Close a Opening.");
        foreach (SpriteRenderer spr in popImgs)
        {
            Destroy(spr.gameObject);
        }
        popImgs.Clear();
    }

    void ClearAllScenes()
    {
        scenes.Clear();
    }

    void GoNext()
    {
        // Requires a MusicPlayer somewhere under this object. Clearing the queue makes Update
        // return early from then on; players whose tutorialProgress is below 1 go to the main
        // scene, all others to the main menu.
        transform.GetComponentInChildren<MusicPlayer>().Stop();
        ClearAllScenes();
        if (UserData.Instance.baseData.tutorialProgress < 1)
        {
            GameApp.LoadScene_Main();
        } else {
            GameApp.LoadScene_MainMenu();
        }

    }
}
