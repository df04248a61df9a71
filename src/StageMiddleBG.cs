/*
 * Scrolls a strip of background blocks built from the skin's background pattern for bg_type. Reset
 * clears everything, queues two patterns with LoadData and lets LoadSkin turn queued entries into
 * at most seven live block objects. Each LateUpdate drops the leading block once it is 40 units
 * past the camera's left edge, queues another pattern and refills the strip. Meanwhile the whole
 * container moves along x at a rate tied to the run speed.
 */
using UnityEngine;
using System.Collections.Generic;

public class StageMiddleBG : MonoBehaviour {
    private const int MaxBlockCount = 7;

    GameObject org_stage_imgs;
    Vector3 init_pos;
    StageBackgroundMap map = new StageBackgroundMap();

    private Transform _cachedTransform;
    float scroll_speed = 0.2f;
    public float multiply = 0.5f;
    public string bg_type = "middle";

    
    List<GameObject> blocks = new List<GameObject>();
    public List<StageMiddleObject> recycles = new List<StageMiddleObject>();

    public Transform cachedTransform
    {
        get
        {
            if (_cachedTransform == null)
            {
                _cachedTransform = transform;
            }

            return _cachedTransform;
        }
    }

    void Start()
    {
        // Start records the scene position as the home point and resets without moving, so a later
        // Reset(true) returns here unless InitPosition changed it.
        init_pos = transform.position;           
        Reset(false);
    }

    public void InitPosition(Vector3 pos)
    {
        init_pos = pos;
        transform.position = init_pos;
    }

    void ClearBlocks()
    {        
        foreach(GameObject b in blocks) {
            Destroy(b);
        }
        blocks.Clear();
        foreach(StageMiddleObject o in recycles) {
            // Destroy on a StageMiddleObject removes that component, not the GameObject it sits
            // on.
            Destroy(o);
        }
        recycles.Clear();
    }

    /// <summary>
    /// Reset this instance.
    /// </summary>
    /// <param name="reset_pos">If set to <c>true</c> reset position.</param>
    public void Reset(bool reset_pos = true)
    {
        if (reset_pos)
        {
            transform.position = init_pos;
        }

        ClearBlocks();

        org_stage_imgs = GlobalObjects.ORG_StageSprite;
        LoadData();
        LoadSkin();
    }

    void LateUpdate()
    {
        
        if (GameApp.isPaused() || !GamePlay.isEnableScroll()) return;

        if (blocks.Count > 0)
        {
            if(CheckRemove(blocks[0]))
            {
                AddMap();
                LoadSkin();
            }            
            // 게임 오브젝트 이동 속도와 BG의 이동을 일치 시켜 준다.(약간의 딜레이로 어긋나는 부분이 있어서 그런것 같다.)
            scroll_speed = GamePlay.run_speed * multiply * (GamePlay.speed_axi) / 8;
            if (GamePlay.space_mode)
                scroll_speed *= GamePlay.MULTIPLY_SPD_IN_SPACE;
            cachedTransform.Translate(scroll_speed * Time.deltaTime, 0f, 0f);
         }
        
    }

    bool CheckRemove(GameObject o)
    {
        if (o.transform.position.x <= GameCamera.S.left - 40)
        {
            blocks.Remove(o);
            StageMiddleObject mob = o.GetComponent<StageMiddleObject>();
            if (mob != null)
            {                
                // The block is taken out of the list here but not destroyed; what happens to it
                // next is left to Drop.
                mob.Drop();
            }
            return true;
        }
        return false;
    }

    
    public void AddMap()
    {        
        List<BgPartInfo> org_bg = GamePlay.skin.GetBgPattern(this.bg_type);
        map.Load(org_bg, false);
    }

    public void LoadData()
    {
        map.Clear();        
        map.y = transform.position.y;        
        AddMap();
        AddMap();
    }

    GameObject GetLastBlock()
    {
        if (blocks.Count > 0)
        {
            return blocks[blocks.Count - 1];
        }            
        else
            return null;
    }

   
    GameObject CreateBlock(StageBackgroundBlock block)
    {
        bool down = (block.img_sub_id != null && block.img_sub_id.Length > 0);

        // The last block is read before LoadSkin adds the new one, so it is the previous block in
        // the strip.
        GameObject last_block = GetLastBlock();
        GameObject block_go = null;
        StageMiddleObject mscript = null;

        // A recycled block object is reused first, taken from the front of recycles; otherwise a
        // new one is created.
        if (recycles != null && recycles.Count > 0)
        {
            mscript = recycles[0];
            block_go = mscript.Get(down);
            recycles.RemoveAt(0);
        }
        else {
            block_go = new GameObject("middle_bg_block");
            mscript = block_go.AddComponent<StageMiddleObject>();
            mscript.Create(down);
        }
                
        tk2dSpriteCollectionData data = org_stage_imgs.GetComponent<tk2dSprite>().Collection;
        tk2dSprite sprite = mscript.blockUp.GetComponent<tk2dSprite>();
        sprite.SetSprite(data, block.img_id);

        sprite.renderer.receiveShadows = false;
        sprite.renderer.castShadows = false;
        sprite.scale = 30 * Vector3.one;

        if (down)
        {                 
            sprite = mscript.blockDown.GetComponent<tk2dSprite>();
            sprite.SetSprite(data, block.img_sub_id);
            sprite.renderer.castShadows = false;
            sprite.renderer.receiveShadows = false;
            sprite.scale = 31 * Vector3.one;
        }

        if (last_block != null)
        {                        
            Vector3 pos = last_block.transform.position;
            // Each block is placed a fixed 239.53125 world units to the right of the previous one.
            pos.x += 239.53125f;
            block_go.transform.position = pos;
        }
        else
        {                        
            Vector3 pos = transform.position;
            block_go.transform.position = pos;
        }

        // Parenting after the world position is set keeps that world position, since assigning
        // transform.parent preserves it.
        block_go.transform.parent = this.gameObject.transform;

        CreateObjs(mscript.blockUp, block);
        return block_go;
    }

    void CreateObjs(GameObject parent, StageBackgroundBlock block)
    {
        
        tk2dSpriteCollectionData data = org_stage_imgs.GetComponent<tk2dSprite>().Collection;
        for (int i = 0; i < block.objects.Count; i++)
        {
            StageBackgroundObj obj_data = block.objects[i];

            GameObject obj = new GameObject("bg_obj");
            tk2dSprite sprite = obj.AddComponent<tk2dSprite>();
            sprite.SetSprite(data, obj_data.imgae_id);
            sprite.scale = new Vector3(32, 32, 0);
            obj.transform.parent = parent.transform;
            // Object positions from the data are local to the upper block sprite object.
            obj.transform.localPosition = new Vector3(obj_data.x, obj_data.y, obj_data.z);
        }
    }

    
    public void LoadSkin()
    {
        while (map.blocks.Count > 0 )
        {            
            StageBackgroundBlock block = map.blocks[0];
            GameObject block_go = CreateBlock(block);
            blocks.Add(block_go);
            map.blocks.RemoveAt(0);
            // Stops once seven blocks are live; the remaining queued entries stay in map.blocks
            // for a later call.
            if (blocks.Count >= MaxBlockCount)
                return;
        }
    }

  
}
