/*
 * Keeps the hero level and current experience in NSPlayerPrefs and turns gained experience into
 * level-ups.
 */
using UnityEngine;

public class LevelManager : Singleton<LevelManager>
{
    public float curExp;

    public float getMaxExp()
    {
        // Level 1 needs 550 + 31.875 = 581.875, and level 2 needs 677.5.
        return 550 + Mathf.Pow(getHeroLevel(), 2) * 0.85f * 37.5f;
    }
    public float getCurExp()
    {
        return NSPlayerPrefs.GetFloat("Current_Exp",0);
    }
    public int getHeroLevel()
    {
        return NSPlayerPrefs.GetInt("Level",1);
    }

    public void increaseExp(float exp)
    {
        float curExp = getCurExp();
        float maxExp = getMaxExp();
        int level = getHeroLevel();

        curExp = curExp + exp;

        // maxExp is computed once for the starting level, and each level gained subtracts that
        // amount. For example, level 1 with 500 experience plus 100 ends at level 2 with 18.125.
        while (true)
        {
            if (curExp < maxExp)
            {
                break;
            }

            curExp = curExp - maxExp;
            level++;
        }

        NSPlayerPrefs.SetInt("Level",level);
        NSPlayerPrefs.SetFloat("Current_Exp",curExp);
    }
}
