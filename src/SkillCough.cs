/*
 * Makes a cougher cough. It shows its cough balloon, loops the Attack animation and spawns a
 * @Cough effect parented to the caster at height 0.75, 2 units to the facing side. Facing -1 uses
 * x -2 and turns the effect 180 degrees about z. After 0.4 seconds the caster returns to Idle.
 */
using System.Collections;
using UnityEngine;
public class SkillCough : Skill
{
    public override IEnumerator Action(Character caster)
    {
        Singleton<TextBalloonManager>.instance.CreateBalloon(CharacterManager.GetScript("COUGHER1_COUGH"), caster.cachedTransform,1.5f, true);

        caster.PlayAnimation("Attack", true, .1f);

        if (caster.GetDirection() == -1)
        {
            ObjectPool.Spawn("@Cough", new Vector3(-2, .75f, 0), new Vector3(0, 0, 180), caster.cachedTransform);
        }
        else
        {
            ObjectPool.Spawn("@Cough", new Vector3(2, .75f, 0), Vector3.zero, caster.cachedTransform);
        }

        yield return new WaitForSeconds(0.4f);

        caster.PlayAnimation("Idle", true, .1f);
    }
}
