/*
 * Fires a pooled projectile from a ranged zombie at its target; on landing it damages either the
 * targeted bunker or whatever is nearby, then recycles the projectile. The callback reads the
 * zombie from a field set by this instance's latest Action call.
 */
using System.Collections;
using UnityEngine;

public class SkillZombieRange : Skill
{
    private CharacterZombie zCaster;
    private Projectile projectile;

    public override IEnumerator Action(Character caster)
    {
        if (StageManager.instance.CurrentStage != null)
        {
            zCaster = (CharacterZombie)caster;

            caster.PlayAnimation("Attack", false);

            projectile = ObjectPool.Spawn("@RangeProjectile", Vector3.zero, StageManager.instance.CurrentStage.transform).GetComponent<Projectile>();
            projectile.cachedTransform.position = zCaster.cachedTransform.position;
            System.Action<Projectile> action = EndParabolic;
            projectile.Init(zCaster.TargetTrans.position, action);

            yield return new WaitForSeconds(0.2f);

            caster.PlayAnimation("Idle", true);
        }
    }

    private void EndParabolic(Projectile proj)
    {
        if (zCaster.targetBunker != null)
        {
            // A bunker is hit only within 2 units of the landing point: 1.5 units away gives 2.25,
            // which is under 2 squared, so it counts.
            if ((proj.GetPosition() - (Vector2)zCaster.targetBunker.cachedTransform.position).sqrMagnitude < Mathf.Pow(2, 2))
            {
                zCaster.targetBunker.changeBunkerHP(-zCaster.damage);
            }
        }
        else
        {
            // Without a bunker target, each object in a 4 by 4 area around the landing point,
            // except the projectile, takes damage as a character or as an escape vehicle.
            var enemies = CollisionManager.instance.GetCollisionList(proj, Vector2.one * 4);
            enemies.Remove(proj);
            if (enemies != null)
            {
                for (int i = 0; i < enemies.Count; i++)
                {
                    if (enemies[i] is Character)
                        ((Character)enemies[i]).DecHP(zCaster.damage);

                    if (enemies[i] is EscapeVehicle)
                        ((EscapeVehicle)enemies[i]).OnHit(zCaster.damage);
                }
            }
        }

        ObjectPool.Recycle("@RangeProjectile", proj.gameObject);
    }
}
