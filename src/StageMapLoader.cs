/*
 * Holds the data model for a stage: levels made of blocks, each with one land segment and a list
 * of placed objects, plus background maps made of image blocks. StageMap turns JSON dictionaries
 * into this model and counts objects per group id as it parses. Its blocks are then consumed from
 * the front with PopFront. StageBackgroundMap is filled from skin background patterns.
 */
using UnityEngine;
using System.Collections;
using MiniJSON;
using System.Collections.Generic;
using System;


public class StageObjData {
    public int group_id;
    public int col;
    public int row;
    public int obj_type;
}

public class StageBackgroundObj {
    public string imgae_id = string.Empty;
    public float x, y, z;
    public bool is_ani = false;
}

public class StageBackgroundBlock {
    public List<StageBackgroundObj> objects;
    public string img_id = string.Empty;
    public string img_sub_id = string.Empty;
    
    public StageBackgroundBlock()
    {
        objects = new List<StageBackgroundObj>();
    }
}

public class StageBackgroundMap {
    public float y;
    public List<StageBackgroundBlock> blocks;

    public StageBackgroundMap()
    {
        blocks = new List<StageBackgroundBlock>();
    }

    public void Clear()
    {
        blocks.Clear();
        y = 0;
    }

    /// <summary>
    /// With clear false the new pattern's blocks are appended after those still queued, which is
    /// how a scroller can extend its background.
    /// </summary>
    public void Load(List<BgPartInfo> pattern, bool clear=true)
    {
        if(clear) blocks.Clear();
        foreach(BgPartInfo part in pattern) {
            StageBackgroundBlock block = new StageBackgroundBlock();
            block.img_id = part.img_id;
            block.img_sub_id = part.img_sub_id;
            foreach (IDictionary<string, object> o in part.objects)
            {
                StageBackgroundObj obj = new StageBackgroundObj();
                obj.x = JsonUtil.ParseFloat(o["x"], 0);
                obj.y = JsonUtil.ParseFloat(o["y"], 0);
                obj.z = JsonUtil.ParseFloat(o["z"], 0);
                obj.imgae_id = o["img_id"].ToString();
                obj.is_ani = JsonUtil.ParseBool(o["ani"], false);
                block.objects.Add(obj);
            }
            blocks.Add(block);
        }
    }
}

public class StageLand {
    public enum LandType {
        NONE = -1,
        AIR = 0,
        GROUND_L = 1,
        GROUND_T = 2,
        GROUND_R = 3,
        GROUND_DOWN = 4,
        GROUND_UP = 5,
        BRIDGE = 10,
        BRIDGE_BOTTOM = 11,
        BLOCK = 20,
        PORTAL_HOLE = 999
    };

    public LandType type;
    public int row;
    public int image_id;
    public int width = 1;
    public StageLand() {
    }

    public bool isGround()
    {
        return isGround(type);
    }

    public static bool isGround(LandType t)
    {
        // Only the three surface types GROUND_L, GROUND_T and GROUND_R count as ground;
        // GROUND_DOWN, GROUND_UP, bridges, blocks and portals do not.
        return t >= LandType.GROUND_L && t <= LandType.GROUND_R;
    }
    public static bool isGround(int t)
    {
        return t >= (int)LandType.GROUND_L && t <= (int)LandType.GROUND_R;
    }
}

public class StageBlock {
    public StageLand land;
    public List<StageObjData> objects;
    public StageLand[] cells;

    /// <summary>
    /// cells is left null; only land and objects are created.
    /// </summary>
    public StageBlock()
    {
        land = new StageLand();
        objects = new List<StageObjData>();
    }
}

public class StageLevel {
    public Dictionary<int, int> groups;
    public List<StageBlock> blocks;
    public StageLevel() {
        groups = new Dictionary<int, int>();
        blocks = new List<StageBlock>();
    }

    public void Push(StageBlock block)
    {
        blocks.Add(block);
    }
    public StageBlock PopFront()
    {
        // Returns null instead of throwing when no blocks remain; RemoveAt(0) shifts the rest of
        // the list on each pop.
        if (blocks.Count < 1)
            return null;
        StageBlock block = blocks[0];
        blocks.RemoveAt(0);

        return block;
    }
    public void Clear()
    {
        blocks.Clear();
        groups.Clear();
    }
}

public class StageSettings {
    public StageType stage_type;
}

public class StageMap {
    public const int version = 2;

    public StageSettings settings;
    public StageLevel stageLevel;

	public StageMap () {
        settings = new StageSettings();
        stageLevel = new StageLevel();
	}

    /// <summary>
    /// The int argument is ignored; this only delegates to the parameterless constructor.
    /// </summary>
    public StageMap(int dummy) : this () {
    }

    public int Count()
    {
        return stageLevel.blocks.Count;
    }

    public StageBlock PopFront()
    {
        return stageLevel.PopFront();
    }

    public void Clear()
    {
        stageLevel.Clear();
    }

    /// <summary>
    /// Matching is exact and case sensitive; any string not listed becomes GROUND_T, and both
    /// portal and door map to PORTAL_HOLE.
    /// </summary>
    private StageLand.LandType ParseLandType(string typeStr)
    {
        if (typeStr.Equals("left"))
            return StageLand.LandType.GROUND_L;
        if (typeStr.Equals("right"))
            return StageLand.LandType.GROUND_R;
        if (typeStr.Equals("hole"))
            return StageLand.LandType.AIR;
        if (typeStr.Equals("up"))
            return StageLand.LandType.GROUND_UP;
        if (typeStr.Equals("down"))
            return StageLand.LandType.GROUND_DOWN;
        if (typeStr.Equals("portal") || typeStr.Equals("door"))
            return StageLand.LandType.PORTAL_HOLE;
        if (typeStr.Equals("none"))
            return StageLand.LandType.NONE;
        return StageLand.LandType.GROUND_T;
    }

    private void ParseStageLand(StageBlock block, Dictionary<string, object> land_data) {        
        StageLand land = new StageLand();

        land.type = ParseLandType(land_data["type"].ToString());
        land.row = JsonUtil.ParseInt(land_data["y"], 0);
        // Width stays at its default of 1 when the key is absent.
        if(land_data.ContainsKey("width"))
            land.width = JsonUtil.ParseInt(land_data["width"], 0);
        block.land = land;

    }

    private void ParseStageObjs(StageBlock block, List<object> objs)
    {
        foreach (Dictionary<string, object> obj in objs)
        {
            ParseObjData(block, obj);
        }
    }


    private void ParseObjData(StageBlock block, Dictionary<string, object> obj)
    {
        StageObjData data = new StageObjData();

        data.group_id = obj.ContainsKey("group_id") ? JsonUtil.ParseInt(obj["group_id"], 0) : 0;
        // Only ids 1 to 999 are counted; 0, negative ids and ids from 1000 up are still stored on
        // the object but add nothing to groups. Three objects with group_id 5 leave groups[5] at
        // 3.
        if (data.group_id > 0 && data.group_id < 1000) {
            if (stageLevel.groups.ContainsKey(data.group_id))
            {
                stageLevel.groups[data.group_id]++;
            }
            else
            {
                stageLevel.groups.Add(data.group_id, 1);
            }
        }
        data.col = JsonUtil.ParseInt(obj["x"], 0);
        data.row = JsonUtil.ParseInt(obj["y"], 0);
        data.obj_type = JsonUtil.ParseInt(obj["type"], 0);
        block.objects.Add(data);
    }

    public void Load(Dictionary<string, object> level_data, bool is_clear=true) {
        // With is_clear false the blocks are appended to the current level and group counts keep
        // accumulating.
        if (is_clear) Clear();
        List<object> blocks = (List<object>)level_data["blocks"];
        LoadBlocks(blocks);
    }

    public void LoadBlocks(List<object> blocks) {
        foreach (Dictionary<string, object> block_data in blocks)
        {
            StageBlock block = new StageBlock();
            // Each block entry must hold a land dictionary and an objects list; a missing key or a
            // different type throws.
            ParseStageLand(block, (Dictionary<string, object>)block_data["land"]);
            ParseStageObjs(block, (List<object>)block_data["objects"]);

            stageLevel.blocks.Add(block);
        }
    }

    public void LoadGroups(List<object> groups)
    {
        foreach (Dictionary<string, object> group_data in groups)
        {
            int key = JsonUtil.ParseInt(group_data["id"], 0);
            int val = JsonUtil.ParseInt(group_data["count"], 0);
            // Assigns through the indexer, so a listed id replaces any count gathered while
            // parsing objects instead of adding to it.
            stageLevel.groups[key] = val;
        }
    }
}
