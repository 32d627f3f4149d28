/*
 * Launches a fireball. After 0.1 seconds of Attack4, a @FireBall spawns 0.45 units to the facing
 * side at height 0.4, turned 180 degrees about y when facing -1. It is then detached so it moves
 * on its own rather than with the caster. After 0.3 seconds the camera size and game time are
 * reset and the caster goes Idle.
 */
using System.Collections;
using UnityEngine;
public class SkillFireBall : Skill
{
    const float DAMAGE = 30;
    
    public override IEnumerator Action(Character caster)
    {
        caster.PlayAnimation("Attack4", false, .1f);

        yield return new WaitForSeconds(0.1f);

        if (caster.GetDirection() == -1)
        {
            GameObject effect = ObjectPool.Spawn("@FireBall", new Vector3(-0.45f, 0.4f, 0), new Vector3(0, 180, 0),caster.cachedTransform);
            effect.transform.SetParent(null);
        }
        else
        {
            GameObject effect = ObjectPool.Spawn("@FireBall", new Vector3(0.45f, 0.4f, 0), Vector3.zero, caster.cachedTransform);
            effect.transform.SetParent(null);
        }

        yield return new WaitForSeconds(0.3f);

        Singleton<CameraFollow>.instance.setCameraSize(7);
        GameManager.timeScale = 1;
        caster.PlayAnimation("Idle", true, .1f);
    }
}
