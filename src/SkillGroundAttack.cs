/*
 * Boss ground slam that runs only when a stage is loaded. The boss plays Attack2 and an explosion
 * mirrored to its facing. It then asks CollisionManager for everything in a 13 by 3 area centred
 * 6.5 units ahead, half the width, so the area reaches from the boss forward. A player there loses
 * 150 HP with 0.6 as DecHP's second argument, and an escape vehicle takes OnHit(50).
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
public class SkillGroundAttack : Skill
{
    CharacterZombie zCaster;

    public override IEnumerator Action(Character caster)
    {
        if (Singleton<StageManager>.instance.CurrentStage != null)
        {
            zCaster = (CharacterBoss)caster;

            caster.PlayAnimation("Attack2", false, .1f);

            GameObject effect = ObjectPool.Spawn("@ExplosionEffect2", zCaster.cachedTransform.position, null);
            Vector3 scale = effect.transform.localScale;

            // Facing +1 sets x scale to -1 and facing -1 sets it to 1, replacing the prefab's own
            // x scale.
            scale.x = zCaster.GetDirection() * -1 ;

            effect.transform.localScale = scale;
         
            Vector2 rangeCenter = zCaster.cachedTransform.position;
            rangeCenter.x += 6.5f * zCaster.GetDirection();

            List<IQuadTreeObject> colList = Singleton<CollisionManager>.instance.GetCollisionList(rangeCenter, new Vector2(13, 3));
            for (int i = 0; i < colList.Count; i++)
            {
                // Both type checks run on every collider, and other kinds of object in the area
                // are ignored.
                if (colList[i] is CharacterPlayer)
                {
                    ((CharacterPlayer)colList[i]).DecHP(150f, .6f);
                }
                if (colList[i] is EscapeVehicle)
                {
                    ((EscapeVehicle)colList[i]).OnHit(50);
                }
            }

            // 광역 데미지
            yield return new WaitForSeconds(0.2f);
            caster.PlayAnimation("Idle", true, .1f);
        }
    }
}
