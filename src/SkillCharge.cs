/*
 * Performs a dash whose strength comes from the player's kiTimer. The caster is launched forward
 * and, while it stays fast, enemies in a box ahead take Charge damage scaled by the timer and
 * inherit the caster's velocity. Each hit enemy runs KnockBack, turning it into a projectile that
 * passes a shrinking share of the damage to enemies it touches. Those enemies start their own
 * KnockBack, so hits can chain. Game time drops to 0.05 on a hit and is restored to 1 when the
 * dash ends.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class SkillCharge : Skill
{

    /// <summary>
    /// Copied from kiTimer after the wind-up, so damage and speed use the value at launch.
    /// </summary>
    float m_cachedTimer = 0;

    public override IEnumerator Action(Character caster)
    {
        caster.PlayAnimation("ChargeAttack", false, .1f);

        yield return new WaitForSeconds(0.04f);
        this.m_cachedTimer = ((CharacterPlayer)caster).kiTimer;
        // Speed is 20 * kiTimer: a timer of 0.5 gives speed 10.
        caster.SetVelocity(new Vector3(20 * caster.GetDirection() * m_cachedTimer, 0, 0));

        // The dash lasts while speed exceeds 4 (sqrMagnitude 16); a kiTimer of 0.2 or less gives
        // speed 4 or less, so no hit check runs.
        while (caster.GetVelocity().sqrMagnitude > 16)
        {
            List<Character> damageTargets = Singleton<CharacterManager>.instance.GetCharacterInRect(Character.TEAM.ENEMY,
                    caster.cachedTransform.position + new Vector3(1.5f * caster.GetDirection(), 0), 1, 4, 15);



            if (damageTargets.Count > 0)
            {
                GameManager.timeScale = 0.05f;

                Singleton<CameraFollow>.instance.setCameraSize(5);
                int targetCount = damageTargets.Count;

                for (int i = 0; i < targetCount; ++i)
                {
                    Vector2 p = damageTargets[i].cachedTransform.position + new Vector3(0, 0.75f);
                    // The hit effect sits 0.75 up on the target, nudged 0.3 toward the caster.
                    p += ((Vector2)caster.cachedTransform.position - p).normalized * 0.3f;
                    Transform effect = Singleton<EffectManager>.instance.playEffect(EffectManager.effectType.HitEffect5, p).transform;
                    effect.transform.localScale = Vector2.one * Random.Range(4f, 5f);
                    damageTargets[i].cameraAnimation.Play();
                    damageTargets[i].PlayAnimation("Damage", false, 0.1f);

                    damageTargets[i].SetVelocity(caster.GetVelocity());
                    // The caster drops to speed 2 in the same direction, under the loop's limit of
                    // 4, while the target carries the full dash speed.
                    caster.SetVelocity(caster.GetVelocity().normalized *2);

                    // Damage is skillValue1 * kiTimer: 100 with a timer of 0.5 deals 50, and the
                    // same value seeds the knockback chain.
                    damageTargets[i].DecHP(((StatManager.ActiveSkillData)Singleton<StatManager>.instance.getValue(StatManager.SkillName.Charge))
                        .skillValue1 * m_cachedTimer, .3f);
                    damageTargets[i].StartCoroutine(KnockBack(damageTargets[i],
                        ((StatManager.ActiveSkillData)Singleton<StatManager>.instance.getValue(StatManager.SkillName.Charge))
                        .skillValue1 *m_cachedTimer));

                }
                yield return new WaitForSeconds(0.25f);
            }

            yield return null;
        }

        GameManager.timeScale = 1;

        yield return new WaitForSeconds(0.17f);

        Singleton<CameraFollow>.instance.setCameraSize(7);

        caster.PlayAnimation("Idle", true, .1f);
    }

    /// <summary>
    /// Runs on a hit character while its speed exceeds 2, after one frame so the velocity just
    /// given to it is in place.
    /// </summary>
    IEnumerator KnockBack(Character beater, float damage)
    {
        yield return null;

        while (beater.GetVelocity().sqrMagnitude > 4)
        {
            List<Character> damageTargets = Singleton<CharacterManager>.instance.GetCharacterInRect(Character.TEAM.ENEMY,
                     beater.cachedTransform.position, 1, 2, 15);
            // The beater is always inside its own box; only the others are contacts.
            damageTargets.Remove(beater);

            if (damageTargets.Count > 0)
            {
               // Each frame with a contact cuts the carried damage by a quarter: 40 becomes 30,
               // then 22.5, and newly hit enemies inherit the reduced value.
               damage *= 0.75f;

                // Each contact frame also slows the flying character by 2 percent.
                beater.SetVelocity(beater.GetVelocity() * 0.98f);

                int targetCount = damageTargets.Count;

                for (int i = 0; i < targetCount; ++i)
                {
                    if (damageTargets[i] == beater)
                    {
                        continue;
                    }

                    // Enemies already moving faster than 1 are skipped, so characters in flight
                    // don't hit each other again.
                    if (damageTargets[i].GetVelocity().sqrMagnitude > 1)
                    {
                        continue;
                    }

                    Vector2 p = damageTargets[i].cachedTransform.position + new Vector3(0, 0.75f);
                    p += ((Vector2)beater.cachedTransform.position - p).normalized * 0.3f;
                    Transform effect = Singleton<EffectManager>.instance.playEffect(EffectManager.effectType.HitEffect5, p).transform;
                    effect.transform.localScale = Vector2.one * Random.Range(4f, 5f);
                    damageTargets[i].cameraAnimation.Play();
                    damageTargets[i].PlayAnimation("Damage", false, 0.1f);                   

                    damageTargets[i].SetVelocity(beater.GetVelocity());
                    damageTargets[i].DecHP(damage, .3f);

                    damageTargets[i].StartCoroutine(KnockBack(damageTargets[i], damage));
                }
            }
            yield return null;
            
        }
    }
}
