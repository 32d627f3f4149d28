/*
 * Blows open every bunker. Bunker sprites move to the Effect sorting layer so they show through
 * the fade, and game time drops to 0.1. After 0.4 seconds each bunker's bombBunker runs with the
 * GetOut skill values and a level-based third value. After a further 1.5 seconds the fade lifts,
 * the sprites return to Default, and time scale and the caster's animation are reset.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
public class SkillGetOut : Skill
{
    CharacterPlayer m_caster;
    /// <summary>
    /// Refilled from StatManager on every cast; bombBunker receives skillValue1 and skillValue2
    /// unchanged.
    /// </summary>
    StatManager.ActiveSkillData m_cachedActiveSkillData;

    public override IEnumerator Action(Character caster)
    {
        ((CharacterPlayer)caster).KiEffect.Play();

        this.m_cachedActiveSkillData =
            (StatManager.ActiveSkillData)Singleton<StatManager>.instance.getValue(StatManager.SkillName.GetOut);

        this.m_caster = (CharacterPlayer)caster;

        caster.PlayAnimation("PunchAttack5", false, .02f);

        List<Bunker> bunkers = Stage.instance.bunkers;

        for (int i = 0; i < bunkers.Count; i++)
        {
            bunkers[i].m_bunkerSprite.sortingLayerName = "Effect";
        }

        Singleton<InGameFadeManager>.instance.FadeOut();

        GameManager.timeScale = .1f;

        yield return new WaitForSeconds(0.4f);

        // Each level of GetOut adds 0.2 to the base of 10 passed as the third argument, so
        // level 3 passes 10.6.
        int level = Singleton<StatManager>.instance.getSkillLevel((int)StatManager.SkillName.GetOut);

        for (int i = 0; i < bunkers.Count; i++)
        {
            bunkers[i].bombBunker(m_cachedActiveSkillData.skillValue1, m_cachedActiveSkillData.skillValue2, level * .2f+10);
        }

        ((CharacterPlayer)caster).KiEffect.Stop();

        

        yield return new WaitForSeconds(1.5f);

        Singleton<InGameFadeManager>.instance.FadeIn();

        for (int i = 0; i < bunkers.Count; i++)
        {
            bunkers[i].m_bunkerSprite.sortingLayerName = "Default";
        }

        GameManager.timeScale = 1;

        caster.PlayAnimation("Idle", true, .1f);
    }
}
