/*
 * Boss circle attack that runs only when a stage is loaded. The boss plays Attack2 and spawns an
 * explosion at its feet. CollisionManager.CircleContains then tests the player and the stage's
 * escape vehicle against the boss's own position. A player inside loses 150 HP with 0.7 as DecHP's
 * second argument, and a vehicle inside takes OnHit(50). The boss returns to Idle after 0.2
 * seconds.
 */
using System.Collections;
using UnityEngine;
public class SkillCircleAttack : Skill
{
    CharacterZombie zCaster;

    public override IEnumerator Action(Character caster)
    {
        if (Singleton<StageManager>.instance.CurrentStage != null)
        {
            // The cast is to CharacterBoss, so any other caster throws an InvalidCastException
            // here.
            zCaster = (CharacterBoss)caster;

            caster.PlayAnimation("Attack2", false, .1f);

            GameObject effect = ObjectPool.Spawn("@ExplosionEffect3", zCaster.cachedTransform.position, null);

            Vector2 rangeCenter = zCaster.cachedTransform.position;
            rangeCenter.x += 6.5f * zCaster.GetDirection();

            bool playerCol = Singleton<CollisionManager>.instance.CircleContains(5, 3, zCaster.cachedTransform.position, Singleton<CharacterManager>.instance.Player.cachedTransform.position);

            if (playerCol)
            {

                Singleton<CharacterManager>.instance.Player.DecHP(150f,.7f);
            }

            bool vehicleCol = Singleton<CollisionManager>.instance.CircleContains(5, 3, zCaster.cachedTransform.position, Singleton<StageManager>.instance.CurrentStage.EscapePointInfo.Vehicle.cachedTransform.position);

            if (vehicleCol)
            {
                Singleton<StageManager>.instance.CurrentStage.EscapePointInfo.Vehicle.OnHit(50);
            }

            yield return new WaitForSeconds(0.2f);
            caster.PlayAnimation("Idle", true, .1f);
        }
    }
}
