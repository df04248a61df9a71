/*
 * Static gameplay helpers for a run: angle and ground-height math, screen-tap tests that ignore
 * the lower-left third of the screen, and score, coin and pet-skill calculations. The pet helpers
 * read the two equipped pet ids from UserData's exData2 and treat 0 as no pet. They look each pet
 * up in PetManager.S.dic, match its three skillID slots and parse the paired skillpara strings
 * with int.Parse, which throws on a non-numeric parameter. GetTotalScore feeds GetTotalCoin, and
 * both get their pet bonuses through GetPetsAdd.
 */
using UnityEngine;

public class GameTools {

    public GameTools()
    {
        
    }
    /// <summary>
    /// Returns the direction from fromObj to to in the XY plane, in degrees between -180 and 180,
    /// counterclockwise from +X; z is ignored. Example: a target offset of (1, 1) gives 45.
    /// </summary>
    public static float GetAngel(Vector3 fromObj, Vector3 to)
    {
        float x = to.x - fromObj.x;
        float y = to.y - fromObj.y;
        float angel = Mathf.Atan2(y, x);//弧度
        float angel2 = angel * (180 / Mathf.PI) ;//角度
        return angel2;
    }

    /// <summary>
    /// Same angle, but measured in fromObj's local frame, so the transform's rotation and scale are
    /// already applied; a target straight along local +Y gives 90.
    /// </summary>
    public static float GetAngel(Transform fromObj, Vector3 to)
    {

        Vector3 localPoint = fromObj.InverseTransformPoint(to);
        float x = localPoint.x;
        float y = localPoint.y;
        float angel = Mathf.Atan2(y, x);//弧度
        float angel2 = angel * (180 / Mathf.PI) ;//角度
        return angel2;
    }

    /// <summary>
    /// Only BLOCK cells add half the collider's bounds height to the transform y; any other
    /// collider, including one without a Ground component, returns its transform y unchanged.
    /// </summary>
    public static float GetTopOfGround(Collider ground)
    {
        Ground groundObj = ground.GetComponent<Ground>();
        if (groundObj != null && groundObj.cellType == StageLand.LandType.BLOCK)
        {
            return ground.transform.position.y + ground.bounds.size.y / 2;
        }

        return ground.transform.position.y;
    }

    /// <summary>
    /// The right mouse button and Space count wherever the pointer is. A left click counts only
    /// outside the lower-left third of the screen. Example on 1920x1080: a click at (500, 300) has
    /// x &lt; 640 and y &lt;= 360, so it is rejected.
    /// </summary>
    public static bool isTouchedDown_JumpArea()
    {
        if (
        Input.GetMouseButtonDown(1) ||
        Input.GetKeyDown(KeyCode.Space))
        {
            return true;
        }

        bool ret1 = false;
        Vector3 touchpos = Vector3.zero;
        if (Input.GetMouseButtonDown(0))
        {
            touchpos = Input.mousePosition;
            if (touchpos.y <= (Screen.height * 1 / 3f) && touchpos.x < (Screen.width * 1 / 3f))
                ret1 = false;
            else
                ret1 = true;


        }


        return ret1;
    }
    /// <summary>
    /// Held version of the same test, left button only; it stays true every frame the button is
    /// down outside the lower-left third. Right button and Space are not checked.
    /// </summary>
    public static bool isTouchedPress_JumpArea()
    {
        if (Input.GetMouseButton(0))
        {
            Vector3 touchpos = Input.mousePosition;
            if (touchpos.y <= (Screen.height * 1 / 3f) && touchpos.x < (Screen.width * 1 / 3f))
                return false;
            return true;
        }
        return false;
    }
    /// <summary>
    /// Only the release position is tested, so a press that began in the lower-left third still
    /// counts if it ends outside it.
    /// </summary>
    public static bool isTouchedUp_JumpArea()
    {
        if (Input.GetMouseButtonUp(0))
        {
            Vector3 touchpos = Input.mousePosition;
            if (touchpos.y <= (Screen.height * 1 / 3f) && touchpos.x < (Screen.width * 1 / 3f))
                return false;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Counts the true entries of the stage's bonus_letter_status map; an empty map gives 0.
    /// </summary>
    public static int GetBonusCnt()
    {
        int value = 0;

        foreach (var kvp in GlobalObjects.GameStage.bonus_letter_status)
        {
            if (kvp.Value)
            {
                ++value;
            }
        }
        return value;
    }

    public static bool IsPetMagnetic()
    {
        return IsPetOfType(8);
    }

    public static bool IsPetHighScore()
    {
        return IsPetOfType(10);
    }

    /// <summary>
    /// Gives SILVER only when the matched skill 10 parameter is 2; any other value, including 0
    /// when no pet has skill 10, gives GOLD. Within a pet the first matching slot wins, and the run
    /// pet, read second, overrides the fly pet.
    /// </summary>
    public static StageObjectType GetPetHighType()
    {
        int value = 0;
        ExterData2 ed2 = UserData.Instance.exData2;
        if (ed2.petIdFly != 0)
        {
            PetModel pm = PetManager.S.dic[ed2.petIdFly];
            if (pm.skillID1 == 10)
            {
                value = int.Parse(pm.skillpara1);
            }
            else if (pm.skillID2 == 10)
            {
                value = int.Parse(pm.skillpara2);
            }
            else if (pm.skillID3 == 10)
            {
                value = int.Parse(pm.skillpara3);
            }
        }

        if (ed2.petIdRun != 0)
        {
            PetModel pm = PetManager.S.dic[ed2.petIdRun];
            if (pm.skillID1 == 10)
            {
                value = int.Parse(pm.skillpara1);
            }
            else if (pm.skillID2 == 10)
            {
                value = int.Parse(pm.skillpara2);
            }
            else if (pm.skillID3 == 10)
            {
                value = int.Parse(pm.skillpara3);
            }
        }

        return (StageObjectType)((value == 2) ? StageObjectType.SILVER : StageObjectType.GOLD);
    }

    public static bool IsPetBoost()
    {
        return IsPetOfType(12);
    }

    public static bool IsPetSave()
    {
        return IsPetOfType(9);
    }

    /// <summary>
    /// Takes any pet id, not just an equipped one. A missing id or a null PetManager.S throws
    /// inside the try and ends in the catch, which logs and returns false.
    /// </summary>
    public static bool IsPetAsset(int petId)
    {
        try
        {
            PetModel pm = PetManager.S.dic[petId];
            if (pm != null)
            {
                return (pm.skillID1 == 11 || pm.skillID2 == 11 || pm.skillID3 == 11);
            }
            return false;
        }
        catch
        {
            Debug.LogError("petid: " + petId + "  ma: " + (PetManager.S == null));
            return false;
        }
    }

    /// <summary>
    /// Starts at ACTION_START_400 and switches to ACTION_START_800 if either pet has skill 12 in a
    /// slot with a parameter of at least 800; it never switches back. Example: "600" keeps 400,
    /// "800" switches. A parameter is parsed only when its slot id is 12.
    /// </summary>
    public static ActionType GetPetActionType()
    {
        ActionType at = ActionType.ACTION_START_400;
        ExterData2 ed2 = UserData.Instance.exData2;
        if (ed2.petIdFly != 0)
        {
            PetModel pm = PetManager.S.dic[ed2.petIdFly];
            if (pm.skillID1 == 12 && int.Parse(pm.skillpara1) >= 800)
            {
                at = ActionType.ACTION_START_800;
            }
            else if (pm.skillID2 == 12 && int.Parse(pm.skillpara2) >= 800)
            {
                at = ActionType.ACTION_START_800;
            }
            else if (pm.skillID3 == 12 && int.Parse(pm.skillpara3) >= 800)
            {
                at = ActionType.ACTION_START_800;
            }
        }

        if (ed2.petIdRun != 0)
        {
            PetModel pm = PetManager.S.dic[ed2.petIdRun];
            if (pm.skillID1 == 12 && int.Parse(pm.skillpara1) >= 800)
            {
                at = ActionType.ACTION_START_800;
            }

            if (pm.skillID2 == 12 && int.Parse(pm.skillpara2) >= 800)
            {
                at = ActionType.ACTION_START_800;
            }

            if (pm.skillID3 == 12 && int.Parse(pm.skillpara3) >= 800)
            {
                at = ActionType.ACTION_START_800;
            }
        }

        return at;
    }

    /// <summary>
    /// True when either equipped pet has the skill in any of its three slots; false when both ids
    /// are 0. The skill wrappers above only call this.
    /// </summary>
    public static bool IsPetOfType(int type)
    {
        bool value = false;
        ExterData2 ed2 = UserData.Instance.exData2;
        if (ed2.petIdFly != 0)
        {
            PetModel pm = PetManager.S.dic[ed2.petIdFly];
            if (pm.skillID1 == type || pm.skillID2 == type || pm.skillID3 == type)
            {
                value = true;
            }
        }

        if (ed2.petIdRun != 0)
        {
            PetModel pm = PetManager.S.dic[ed2.petIdRun];
            if (pm.skillID1 == type || pm.skillID2 == type || pm.skillID3 == type)
            {
                value = true;
            }
        }

        return value;
    }

    public static int GetPetsAddScore()
    {
        return GetPetsAdd(1);
    }

    public static int GetPetsAddCoin()
    {
        return GetPetsAdd(2);
    }

    /// <summary>
    /// The fly pet contributes its first slot with skill 7, the run pet its last, because the run
    /// pet's checks are separate ifs. If both are nonzero the smaller wins, otherwise whichever is
    /// nonzero. Example: fly 3 and run 5 give 3; fly 0 and run 5 give 5.
    /// </summary>
    public static int MiniPetCnt()
    {
        int value = 0;
        ExterData2 ed2 = UserData.Instance.exData2;
        if (ed2.petIdFly != 0)
        {
            PetModel pm = PetManager.S.dic[ed2.petIdFly];
            if (pm.skillID1 == 7)
            {
                value =int.Parse(pm.skillpara1);
            }
            else if (pm.skillID2 == 7)
            {
                value = int.Parse(pm.skillpara2);
            }
            else if (pm.skillID3 == 7)
            {
                value = int.Parse(pm.skillpara3);
            }
        }

        int value2 = 0;
        if (ed2.petIdRun != 0)
        {
            PetModel pm = PetManager.S.dic[ed2.petIdRun];
            if (pm.skillID1 == 7)
            {
                value2 = int.Parse(pm.skillpara1);
            }

            if (pm.skillID2 == 7)
            {
                value2 = int.Parse(pm.skillpara2);
            }

            if (pm.skillID3 == 7)
            {
                value2 = int.Parse(pm.skillpara3);
            }
        }

        if (value != 0 && value2 != 0)
        {
            return Mathf.Min(value, value2);
        }
        else if (value != 0)
        {
            return value;
        }
        else if (value2 != 0)
        {
            return value2;
        }

        return 0;
    }

    /// <summary>
    /// Sums the parameters of every matching slot on both pets, so repeated skills stack. The != 0
    /// test keeps type 0 from ever adding. Example: fly slot1 type 1 with "5" plus run slot3 type 1
    /// with "10" gives 15, which GetTotalScore and GetTotalCoin divide by 100.
    /// </summary>
    public static int GetPetsAdd(int type)
    {
        int value = 0;
        ExterData2 ed2 = UserData.Instance.exData2;
        if (ed2.petIdFly != 0)
        {
            PetModel pm = PetManager.S.dic[ed2.petIdFly];
            if (pm.skillID1 == type && pm.skillID1 != 0)
            {
                value += int.Parse(pm.skillpara1);
            }
            if (pm.skillID2 == type && pm.skillID2 != 0)
            {
                value += int.Parse(pm.skillpara2);
            }
            if (pm.skillID3 == type && pm.skillID3 != 0)
            {
                value += int.Parse(pm.skillpara3);
            }
        }

        if (ed2.petIdRun != 0)
        {
            PetModel pm = PetManager.S.dic[ed2.petIdRun];
            if (pm.skillID1 == type && pm.skillID1 != 0)
            {
                value += int.Parse(pm.skillpara1);
            }
            if (pm.skillID2 == type && pm.skillID2 != 0)
            {
                value += int.Parse(pm.skillpara2);
            }
            if (pm.skillID3 == type && pm.skillID3 != 0)
            {
                value += int.Parse(pm.skillpara3);
            }
        }

        return value;
    }

    /// <summary>
    /// The base score is scaled by 1 plus a per-mille body bonus, extScoreAdd and the pet score
    /// bonus as percents, and 0.1 more for gold VIP. Quest.axi times the displayed distance is then
    /// added, and the result is truncated. Example: base 1000, body 50, ext 10, pets 5, non-VIP
    /// gives 1000 × 1.2 = 1200 plus the distance term.
    /// </summary>
    public static int GetTotalScore()
    {
        int basic = RunningRecorder.S.GetBasicScore();
        float per = GlobalFunctions.GetBodyAddScore();
        float d;
        if (UserData.Instance.exData1.isGoldVip == false)
        {
             d = basic * (1 + per / 1000f + GameApp.extScoreAdd/100f + GetPetsAddScore()/100f) + Quest.axi * RunningRecorder.S.GetDisplayDist();
        }
        else
        {
            d = basic * (1 + per / 1000f + GameApp.extScoreAdd / 100f + GetPetsAddScore() / 100f + 0.1f) + Quest.axi * RunningRecorder.S.GetDisplayDist();        
        }       
        return (int)d;
    }

    /// <summary>
    /// Adds one coin per 200 points of GetTotalScore to the run's coins scaled like the score:
    /// per-mille body coin bonus, percent pet coin bonus, 0.1 more for gold VIP. Example: score
    /// 1200, 100 coins, pet bonus 10, no body bonus, non-VIP gives 6 + 110 = 116.
    /// </summary>
    public static int GetTotalCoin()
    {
        int basic = RunningRecorder.S.GetCoins();
        float per = GlobalFunctions.GetBodyAddScore();
        float total = GetTotalScore();
        float d;
        if (UserData.Instance.exData1.isGoldVip == false)
        {
             d = total / 200 + (1 + GlobalFunctions.GetBodyAddCoin(1) / 1000f + GetPetsAddCoin() / 100f) * basic;
        }
        else
        {
            d = total / 200 + (1 + GlobalFunctions.GetBodyAddCoin(1) / 1000f + GetPetsAddCoin() / 100f + 0.1f) * basic;       
        }
        return (int)d;
    }

    /// <summary>
    /// Joins "character|level" pairs with "-" and writes the last deck entry last as the leader; a
    /// character missing from UserData gets level 1. Example: 3 at level 2, then unowned 5, gives
    /// "3|2-5|1". An empty deck makes the leader index -1 and throws.
    /// </summary>
    public static string GetTeamInfo()
    {
        string team = string.Empty;
        for (int i = 0; i < GameApp.player_deck.Count - 1; ++i)
        {
           PlayDeckData chr_info = GameApp.player_deck[i];
            int level = 1;
            CharacterData cd = UserData.Instance.FindCharacter(chr_info.chr);
            if (cd != null)
            {
                level = cd.characterLevel;
            }
            team += ((int)chr_info.chr) + "|" + level + "-";
        }

        PlayDeckData leader_info = GameApp.player_deck[GameApp.player_deck.Count - 1];
        int leaderlevel = 1;
        CharacterData cdl = UserData.Instance.FindCharacter(leader_info.chr);
        if (cdl != null)
        {
            leaderlevel = cdl.characterLevel;
        }
        team += ((int)leader_info.chr).ToString() + "|" + leaderlevel;

        return team;
    }

}
