/*
 * Heals every bunker. The player charges with a ki effect under a fade while GameManager.timeScale
 * is 0.1, then a heal effect spawns on each bunker. BunkerHeal, started on the caster so it
 * outlives Action, restores bunker HP over 3.5 seconds of game time. Because BunkerHeal multiplies
 * by GameManager.timeScale, the heal runs slowly until Action sets the scale back to 1.
 */
using System.Collections.Generic;
using System.Collections;

using UnityEngine;
public class SkillBunkerHeal : Skill
{
    public override IEnumerator Action(Character caster)
    {
        // Moves the caster forward in draw order during the fade; Action sets ZOffset back to 0
        // before it ends.
        caster.ZOffset = -(caster.transform.position.z + 9);

        caster.PlayAnimation("PunchAttack5", false, .5f);

        Singleton<InGameFadeManager>.instance.FadeOut();
        ((CharacterPlayer)caster).KiEffect.Play();

        GameManager.timeScale = 0.1f;

        yield return new WaitForSeconds(0.75f);

        ((CharacterPlayer)caster).KiEffect.Stop();

        caster.PlayAnimation("PunchAttack5", false, .1f);

        List<Bunker> bunkers = Stage.instance.bunkers;

        for (int i = 0; i < bunkers.Count; i++)
        {
            GameObject effect = ObjectPool.Spawn("@BunkerHealEffect",
                 bunkers[i].cachedTransform.position + new Vector3(-0.0125f, 0, -0.01f));
        }

        caster.StartCoroutine(BunkerHeal(bunkers));

        yield return new WaitForSeconds(0.25f);

        Singleton<InGameFadeManager>.instance.FadeIn();

        yield return new WaitForSeconds(0.25f);

        caster.ZOffset = 0;
        GameManager.timeScale = 1;

        caster.PlayAnimation("Idle", true, .1f);
    }

    public IEnumerator BunkerHeal(List<Bunker> list)
    {
        float duration = 3.5f;
        // Spreads the Heal skill's skillValue1 evenly over 3.5 seconds: a value of 70 heals 20 per
        // second.
        float healPerSec = ((StatManager.ActiveSkillData)(Singleton<StatManager>.instance.getValue(StatManager.SkillName.Heal))).skillValue1 / duration;

        while (duration >= 0)
        {
            yield return null;
            // The loop stops only once duration is below zero, so the last frame can add slightly
            // more than skillValue1 in total.
            duration -= Time.deltaTime * GameManager.timeScale;
            for (int i = 0; i < list.Count; i++)
            {                
                list[i].changeBunkerHP(healPerSec*Time.deltaTime*GameManager.timeScale);
            }
        }
    }
}
