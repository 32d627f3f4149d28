/*
 * Makes a character cough ahead of itself. It shows a speech balloon, spawns the pooled cough
 * effect as a child of the caster and deals 100 damage to each civilian in a box in front, then
 * returns to idle after 0.4 s.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;



public class SkillReleaseCough : Skill
{
    public SkillReleaseCough() : base() { }

    public override IEnumerator Action(Character caster)
    {
        TextBalloonManager.instance.CreateBalloon(CharacterManager.GetScript("COUGHER1_COUGH"), caster.cachedTransform, 1.5f, true);
        caster.PlayAnimation("Attack", true, 0.1f);

        List<Character> civilians = null;

        // Facing left, the effect is placed at x -2 and turned 180° about z, and the search box
        // shifts 1 unit left instead of right.
        if (caster.GetDirection() == -1)
        {
            ObjectPool.Spawn("@ReleaseCough", new Vector3(-2f, 0.75f, 0f), new Vector3(0f, 0f, 180f), caster.cachedTransform);
            civilians = CharacterManager.instance.GetCharacterInRect(Character.TYPE.CIVILIAN, caster.cachedTransform.position + new Vector3(-1f, 0f, 0f), 3f, 1.6f, 6);
        }
        else
        {
            ObjectPool.Spawn("@ReleaseCough", new Vector3(2f, 0.75f, 0f), Vector3.zero, caster.cachedTransform);
            civilians = CharacterManager.instance.GetCharacterInRect(Character.TYPE.CIVILIAN, caster.cachedTransform.position + new Vector3(1f, 0f, 0f), 3f, 1.6f, 6);
        }

        for (int i = 0; i < civilians.Count; i++)
        {
            civilians[i].DecHP(100f, 0.1f);
        }

        yield return new WaitForSeconds(0.4f);
        caster.PlayAnimation("Idle", true, 0.1f);
        yield break;
    }
}
