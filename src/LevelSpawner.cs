/*
 * Spawns a level's starting characters at stored positions. Reset, which Unity calls when the
 * component is reset in the editor, appends each child's world position to mob. SettingMob creates
 * one character per position: mostly civilians, with occasional zombies, each of which is reported
 * to GameManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

public class LevelSpawner : ObjectBase
{
    public List<Vector2> mob;

    private void Reset()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            mob.Add(transform.GetChild(i).position);
        }
    }

    int StartCougher;
    public void SettingMob()
    {
        StartCougher = 0;
        for (int i = 0; i < mob.Count; i++)
        {
            // An int Random.Range(0, 10) gives 0 to 9, so only 8 or 9 pass: a 20% chance per
            // position. At most two zombies are created per call, after which all remaining
            // positions get civilians.
            if (UnityEngine.Random.Range(0, 10) > 7 && StartCougher < 2)
            {
                var cougherCivilian = Singleton<CharacterManager>.instance.CreateCharacter(Character.TYPE.NORMAL_ZOMBIE,
                    mob[i]);
                StartCougher++;
                Singleton<GameManager>.instance.InCougherCount();
            }
            else
            {
                var Civilian = Singleton<CharacterManager>.instance.CreateCharacter(Character.TYPE.CIVILIAN, mob[i]);
            }
        }
    }
}
