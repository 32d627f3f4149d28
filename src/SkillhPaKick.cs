/*
 * Melee dash-kick coroutine: the caster lunges forward, and each enemy in a 4 by 4 box ahead is
 * hit in turn with an effect, knockback and 160 damage, while the game slows and the camera zooms
 * in. Time scale and camera size are reset at the end whether or not anything was hit.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using DG.Tweening;

public class SkillhPaKick : Skill
{
    private const float DAMAGE = 160f;

    public override IEnumerator Action(Character caster)
    {
        caster.PlayAnimation("Idle", true);
        caster.PlayAnimation("SkillKick", false, 0.1f);

        yield return new WaitForSeconds(0.04f);

        caster.SetVelocity(new Vector3(20 * caster.GetDirection(), 0f, 0f));

        // The box is centred 1.5 units ahead of the caster in its facing direction.
        List<Character> target = CharacterManager.instance.GetCharacterInRect(
            Character.TEAM.ENEMY,
            (Vector2)(caster.cachedTransform.position + new Vector3(1.5f * caster.GetDirection(), 0f, 0f)),
            4f,
            4f);

        if (target.Count > 0)
        {
            GameManager.timeScale = 0.4f;
            int targetCount = target.Count;

            CameraFollow.instance.setCameraSize(6.5f);

            // Hits are staggered 0.05 seconds apart, so three targets take 0.15 seconds of waits.
            for (int i = 0; i < targetCount; i++)
            {
                yield return new WaitForSeconds(0.05f);

                Vector2 effectPos = target[i].cachedTransform.position + new Vector3(0f, 0.75f, 0f);
                // Shifts the effect 0.3 units from the target toward the caster so it shows on the
                // struck side.
                effectPos += ((Vector2)caster.cachedTransform.position - effectPos).normalized * 0.3f;

                Transform effect = EffectManager.instance.playEffect(EffectManager.effectType.HitEffect5, effectPos).transform;
                effect.transform.localScale = Vector2.one * UnityEngine.Random.Range(4f, 5f);

                target[i].cameraAnimation.Play();
                target[i].PlayAnimation("Damage");
                target[i].SetVelocity(new Vector3(1f * caster.GetDirection(), 0f, 0f));
                target[i].DecHP(DAMAGE, 0.3f);
                // A target killed by this hit is launched much harder, 50 units instead of 1.
                if (target[i].isDead())
                {
                    target[i].SetVelocity(new Vector3(50f * caster.GetDirection(), 0f, 1f));
                }
            }
        }

        if (target.Count >= 1)
        {
            yield return new WaitForSeconds(0.02f);
        }
        else
        {
            yield return new WaitForSeconds(0.1f);
        }

        GameManager.timeScale = 1f;

        yield return new WaitForSeconds(0.17f);
        CameraFollow.instance.setCameraSize(7f);

        caster.PlayAnimation("Idle", true, 0.1f);
    }

}
