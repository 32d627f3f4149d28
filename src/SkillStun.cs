/*
 * Flashes the screen and calls DecHP on every enemy with zero damage, passing the StunAll skill's
 * first value as the second argument, then returns the caster to idle after 0.25 s.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;



public class SkillStun : Skill
{
    public SkillStun() { }

    public override IEnumerator Action(Character caster)
    {
        FlashEffectManager.instance.Flash();
        caster.PlayAnimation("PunchAttack5", false, 0.1f);
        var list = CharacterManager.instance.GetCharacter(Character.TEAM.ENEMY);

        for (int i = 0; i < list.Count; i++)
        {
            list[i].DecHP(0f, ((StatManager.ActiveSkillData)StatManager.instance.getValue(StatManager.SkillName.StunAll)).skillValue1);
        }

        yield return new WaitForSeconds(0.25f);
        caster.PlayAnimation("Idle", true, 0.1f);
        yield break;
    }
}
