/*
 * Holds the skill table and turns the player's saved skill levels into gameplay values and upgrade
 * prices. Reset parses the tab-separated skilldata text asset into SkillDataList, which
 * getSkillData searches by idx. Each skill's level is read from NSPlayerPrefs under
 * "PlayerSkillLevel" followed by its SkillName number. getValue and getUpgradePrice each switch
 * over SkillName to apply that skill's own formula to the level.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Project RESCUE
/// Description: 스킬/업그레이드 관련 관리
/// </summary>
public class StatManager : Singleton<StatManager>
{
    /// <summary>
    /// One row of the skill table, filled in column order: idx, style, skillNo, lockLevel, name,
    /// description, effect, icon name and active flag.
    /// </summary>
    [Serializable]
    public class SkillData
    {
        public int idx;
        public int style;
        public int skillNo;
        public int lockLevel;
        public string name;
        public string description;
        public string effect;
        public Sprite sprite;
        public bool active;

        public SkillData(int idx, int style, int skillNo, int lockLevel, string name, string description, string effect, Sprite sprite, bool active)
        {
            this.idx = idx;
            this.style = style;
            this.skillNo = skillNo;
            this.lockLevel = lockLevel;
            this.name = name;
            this.description = description;
            this.effect = effect;
            this.sprite = sprite;
            this.active = active;
        }
    }

    // idx =>skillidx

    public enum SkillName
    {
        /// <summary>
        /// Members are grouped by hundreds: 100 to 108, 200 to 208 and 300 to 308, because each
        /// member after an explicit value counts up by one. So GoBunker is 306 and StunAll is 308.
        /// These numbers form the saved-level keys, so reordering or inserting members changes
        /// which saved level a skill reads.
        /// </summary>
        Strike = 100,
        HundredPalms,
        Charge,
        Evasion,
        Thor,
        BeatDown,
        FalconPunch,
        Splash,
        Bombing,

        Aegis = 200,
        Sanctuary,
        Heal,
        BunkerGuardian,
        BunkerBurst,
        Warp,
        Fort,
        Spike,
        GetOut,

        FastEvasion = 300,
        TheBrave,
        Thanks,
        MyMoney,
        Slowly,
        Stun,

        GoBunker,
        Invincible,
        StunAll
    }

    /// <summary>
    /// Returned boxed by getValue for skills with two values and a cooldown. What skillValue1 and
    /// skillValue2 mean differs from skill to skill.
    /// </summary>
    [Serializable]
    public struct ActiveSkillData
    {
        public float skillValue1;
        public float skillValue2;
        public float coolTime;

        public ActiveSkillData(float skillValue1, float skillValue2, float coolTime)
        {
            this.skillValue1 = skillValue1;
            this.skillValue2 = skillValue2;
            this.coolTime = coolTime;
        }
    }

    public int currentSkillStyle = 0;
    public int currentSkillIdx = 0;



    public List<SkillData> SkillDataList;

    public StatManager()
    {
    }

    /// <summary>
    /// Unity runs Reset in the editor, so SkillDataList is built there and saved with the
    /// component. Data rows are read from rows[i + 1], so i running up to rows.Length - 2 covers
    /// row 1 through the last row. Rows are appended without clearing, so running Reset twice lists
    /// every skill twice.
    /// </summary>
    private void Reset()
    {
        //skilldata 로딩
        TextAsset skilldata = (TextAsset)Resources.Load("skilldata");
        string contents = skilldata.text;

        if (!string.IsNullOrEmpty(contents))
        {
            // Line breaks at the end of the text make no blank last row.
            string[] rows = contents.TrimEnd('\r', '\n').Split('\n');

            //0번째 행은 무시한다.
            for (int i = 0; i < rows.Length - 1; i++)
            {
                string[] row = rows[i + 1].Split('\t');
                for (int j = 0; j < row.Length; j++)
                {
                    // Blank cells become "0" so int.Parse succeeds; a blank text column also turns
                    // into "0", and a blank active column reads as false.
                    if (string.IsNullOrEmpty(row[j]))
                        row[j] = "0";
                }

                // The active check short-circuits: "0" gives false without calling bool.Parse,
                // while any other text must be True or False in any letter case, or bool.Parse
                // throws. A blank icon column becomes "0", so the path is Sprites/SkillIcon/0,
                // which loads null unless such a sprite exists.
                SkillDataList.Add(new SkillData(int.Parse(row[0]), int.Parse(row[1]), int.Parse(row[2]), int.Parse(row[3]), row[4], row[5], row[6], Resources.Load<Sprite>("Sprites/SkillIcon/" + row[7]), row[8] != "0" && bool.Parse(row[8])));
            }
        }
        else
        {
            Debug.Log("Table Apply Fail");
        }
    }

    /// <summary>
    /// Scans every entry and keeps the last one whose idx matches, so if there are duplicates the
    /// later one wins. Returns null when none matches.
    /// </summary>
    public SkillData getSkillData(int fixedIdx)
    {
        SkillData data = null;

        for (int i = 0; i < SkillDataList.Count; i++)
        {
            if (SkillDataList[i].idx == fixedIdx)
                data = SkillDataList[i];
        }

        return data;
    }

    /// <summary>
    /// Maps the selection to a SkillName number: style 0 starts at 100, style 1 at 200 and style 2
    /// at 300. For example, style 1 with index 3 gives 203, which is BunkerGuardian.
    /// </summary>
    private int currentSkillFixedIdx
    {
        get
        {
            return (currentSkillStyle + 1) * 100 + currentSkillIdx;
        }
    }

    private void Awake()
    {
        currentSkillStyle = NSPlayerPrefs.GetInt("PlayerSelectedStyle", 0);
        currentSkillIdx = NSPlayerPrefs.GetInt("PlayerSelectedSkill", 0);
    }

    /// <summary>
    /// For Thor (104) the key is "PlayerSkillLevel104", and 0 is passed as the default.
    /// </summary>
    public int getSkillLevel(int skillIndex)
    {
        return NSPlayerPrefs.GetInt("PlayerSkillLevel" + skillIndex, 0);
    }




    /// <summary>
    /// Returns a boxed value whose type depends on the skill. Charge, Thor, Bombing, Heal, Warp,
    /// GetOut, GoBunker, Invincible and StunAll return an ActiveSkillData. Every other named skill
    /// returns a float, because level is a float. Callers must unbox to the matching type. The
    /// initial boxed int 0 is returned only for a number that is not a named member, since every
    /// named member has a case.
    /// </summary>
    public object getValue(SkillName type)
    {
        object result = 0;
        float level = getSkillLevel((int)type);
        switch (type)
        {
            case SkillName.Strike:
                result = level * 5;
                break;
            case SkillName.HundredPalms:
                result = level * 0.2f;
                break;
            case SkillName.Charge:
                result = new ActiveSkillData(level * 30 + 100, 0, 5);
                break;
            case SkillName.Evasion:
                result = level * 0.15f;
                break;
            case SkillName.Thor:
                result = new ActiveSkillData(level * 50, level * 0.25f + 6, 25);
                break;
            case SkillName.BeatDown:
                result = level + 1;
                break;
            case SkillName.FalconPunch:
                result = level * 30 + 100;
                break;
            case SkillName.Splash:
                result = level + 2;
                break;
            case SkillName.Bombing:
                // Example at level 4: (4*500+1000, 4*0.2+10, 60-4*0.5) gives (3000, 10.8, 58).
                result = new ActiveSkillData(level * 500 + 1000, level * 0.2f + 10, 60 - level * 0.5f);
                break;
            case SkillName.Aegis:
                result = level * 200;
                break;
            case SkillName.Sanctuary:
                // Halves the level and drops the fraction before converting back to float: level 5
                // gives 2.5, then 2, then 2f.
                result = (float)(int)(level / 2);
                break;
            case SkillName.Heal:
                result = new ActiveSkillData(level * 500, 0, 80);
                break;
            case SkillName.BunkerGuardian:
                result = level * 10 + 5;
                break;
            case SkillName.BunkerBurst:
                result = level * 10 + 70;
                break;
            case SkillName.Warp:
                result = new ActiveSkillData(0, 0, 20 - level);
                break;
            case SkillName.Fort:
                result = level * 10;
                break;
            case SkillName.Spike:
                result = level * 1;
                break;
            case SkillName.GetOut:
                result = new ActiveSkillData(level * 400 + 1600, level * 0.2f + 4, 55 - level * 0.25f);
                break;
            case SkillName.FastEvasion:
                result = level * 0.145f + 4;
                break;
            case SkillName.TheBrave:
                result = level * 0.2f + 5;
                break;
            case SkillName.Thanks:
                result = level * 5;
                break;
            case SkillName.MyMoney:
                result = level * 15;
                break;
            case SkillName.Slowly:
                result = level * 0.05f + 1;
                break;
            case SkillName.Stun:
                result = level * 0.1f + 1;
                break;
            case SkillName.GoBunker:
                // The level plays no part here; the cooldown is always -5.
                result = new ActiveSkillData(0, 0, -5);
                break;
            case SkillName.Invincible:
                result = new ActiveSkillData(level * 0.5f + 7, 0, 60 - level * 2);
                break;
            case SkillName.StunAll:
                result = new ActiveSkillData(level * 0.25f + 4, 0, 65 - level * 1);
                break;
        }

        return result;
    }

    /// <summary>
    /// The price is the skill's step times the current level plus its base, and each skill also has
    /// a maximum level. Once the current level reaches that maximum, the method returns -5 instead
    /// of a price. Example for Thor: at level 2 the price is 2*8000+20000 = 36000, and at level 20
    /// it returns -5.
    /// </summary>
    public int getUpgradePrice(SkillName skillName, int offset = 1)
    {
        int skillIndex = (int)skillName;
        int price = 0;
        int skillLevel = 0;

        skillLevel = NSPlayerPrefs.GetInt("PlayerSkillLevel" + skillIndex, 0);
        int maxLevel = 0;

        switch (skillName)
        {
            case SkillName.Strike:
                price = skillLevel * 1100 + 1000;
                maxLevel = 50;
                break;
            case SkillName.HundredPalms:
                price = skillLevel * 1800 + 1600;
                maxLevel = 10;
                break;
            case SkillName.Charge:
                price = skillLevel * 2000 + 3500;
                maxLevel = 10;
                break;
            case SkillName.Evasion:
                price = skillLevel * 1500 + 2500;
                maxLevel = 35;
                break;
            case SkillName.Thor:
                price = skillLevel * 8000 + 20000;
                maxLevel = 20;
                break;
            case SkillName.BeatDown:
                price = skillLevel * 7000 + 25000;
                maxLevel = 6;
                break;
            case SkillName.FalconPunch:
                price = skillLevel * 10000 + 35000;
                maxLevel = 10;
                break;
            case SkillName.Splash:
                price = skillLevel * 8000 + 45000;
                maxLevel = 8;
                break;
            case SkillName.Bombing:
                price = skillLevel * 30000 + 80000;
                maxLevel = 25;
                break;
            case SkillName.Aegis:
                price = skillLevel * 1500 + 1500;
                maxLevel = 20;
                break;
            case SkillName.Sanctuary:
                price = skillLevel * 1800 + 1000;
                maxLevel = 30;
                break;
            case SkillName.Heal:
                price = skillLevel * 3000 + 5000;
                maxLevel = 10;
                break;
            case SkillName.BunkerGuardian:
                price = skillLevel * 5500 + 6500;
                maxLevel = 50;
                break;
            case SkillName.BunkerBurst:
                price = skillLevel * 6500 + 8000;
                maxLevel = 10;
                break;
            case SkillName.Warp:
                price = skillLevel * 25000 + 40000;
                maxLevel = 5;
                break;
            case SkillName.Fort:
                price = skillLevel * 9000 + 15000;
                maxLevel = 50;
                break;
            case SkillName.Spike:
                price = skillLevel * 11000 + 35000;
                maxLevel = 50;
                break;
            case SkillName.GetOut:
                price = skillLevel * 18000 + 85000;
                maxLevel = 25;
                break;
            case SkillName.FastEvasion:
                price = skillLevel * 2000 + 1000;
                maxLevel = 40;
                break;
            case SkillName.TheBrave:
                price = skillLevel * 10000 + 15000;
                maxLevel = 5;
                break;
            case SkillName.Thanks:
                price = skillLevel * 1500 + 1000;
                maxLevel = 100;
                break;
            case SkillName.MyMoney:
                price = skillLevel * 1000 + 1000;
                maxLevel = 100;
                break;
            case SkillName.Slowly:
                price = skillLevel * 2500 + 2000;
                maxLevel = 15;
                break;
            case SkillName.Stun:
                price = skillLevel * 2500 + 2000;
                maxLevel = 50;
                break;
            case SkillName.GoBunker:
                // Flat price with a maximum level of 1, so after one purchase the level meets the
                // cap and the method returns -5.
                price = 75000;
                maxLevel = 1;
                break;
            case SkillName.Invincible:
                price = skillLevel * 10000 + 45000;
                maxLevel = 10;
                break;
            case SkillName.StunAll:
                price = skillLevel * 15000 + 95000;
                maxLevel = 25;
                break;
        }

        // Uses >=, so a saved level above the cap also returns -5.
        if (skillLevel >= maxLevel)
        {
            price = -5;
        }

        return price;
    }
}
