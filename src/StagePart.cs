/*
 * Holds two int-to-int maps, item_groups and item_bonus_groups, which start null.
 */
using UnityEngine;
using MiniJSON;
using System.Collections.Generic;

public class StagePart : MonoBehaviour {
    public Dictionary<int, int> item_groups;
    public Dictionary<int, int> item_bonus_groups;

    public StagePart() {
    }
}
