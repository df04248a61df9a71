/*
 * Parses a JSON summary of the stage map into group and loop id lists, their part counts, and
 * counts of fever, space, jungle and ocean maps.
 */
using MiniJSON;
using System.Collections.Generic;

public class StageMapInfo {
    public int fever_map_cnt;
    public int space_map_cnt;
    public int jungle_map_cnt;
    public int ocean_map_cnt;

    public List<int> groups = new List<int>();
    public List<int> groups_part_cnt = new List<int>(); // group_id 별 part 개수
    public List<int> loops = new List<int>();
    public List<int> loops_part_cnt = new List<int>(); // loop_id 별 part 개수

    public StageMapInfo() {
    }

    public void Load(string json)
    {
        // Every key is read with the dictionary indexer, so a missing key throws, and values go
        // through ToString and int.Parse, so a non-integer value throws too; each list is cleared
        // before refilling, so reloading replaces rather than appends.
        var info = Json.Deserialize(json) as Dictionary<string, object>;
        var gs = info["groups"] as List<object>;
        groups.Clear();
        foreach (object g in gs) {
            groups.Add(int.Parse(g.ToString()));
        }

        groups_part_cnt.Clear();
        gs = info["groups_parts"] as List<object>;
        foreach (object g in gs)
        {
            groups_part_cnt.Add(int.Parse(g.ToString()));
        }

        var ls = info["loops"] as List<object>;
        loops.Clear();
        foreach (object l in ls)
        {
            loops.Add(int.Parse(l.ToString()));
        }

        loops_part_cnt.Clear();
        ls = info["loops_parts"] as List<object>;
        foreach (object l in ls)
        {
            loops_part_cnt.Add(int.Parse(l.ToString()));
        }

        fever_map_cnt = int.Parse(info["fever"].ToString());
        space_map_cnt = int.Parse(info["space"].ToString());
        jungle_map_cnt = int.Parse(info["jungle"].ToString());
        ocean_map_cnt = int.Parse(info["ocean"].ToString());
    }
}
