/*
 * Performs one kick of the player's beat combo. It plays the kick animation for the current beat
 * and finds enemies in a box ahead of the caster. Under slow motion, each hit target gets an
 * effect, knockback and damage. Afterwards the kick restores time scale and camera zoom and starts
 * the caster's BeatDelay coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SkillKick : Skill
{
    private const float DAMAGE = 35f;

    CharacterPlayer m_caster;

    public SkillKick() { }

	public override IEnumerator Action(Character caster)
    {
        m_caster = (CharacterPlayer)caster;
        caster.PlayAnimation("Idle", true, 0.1f);
        // The beat number picks the clip, e.g. beatCount 3 plays "KickAttack3".
        caster.PlayAnimation("KickAttack" + m_caster.beatCount, false, 0.1f);
        List<Character> list;
        switch (caster.beatCount)
        {
            case 1:
            case 2:
            case 3:
            case 4:
                yield return new WaitForSeconds(0.02f);
                // Searches a 3 by 3 box around a point 1.5 units ahead in the facing direction;
                // the fifth beat differs only by waiting longer before the search.
                list = CharacterManager.instance.GetCharacterInRect(Character.TEAM.ENEMY, caster.cachedTransform.position + new Vector3(1.5f * caster.GetDirection(), 0f, 0f), 3f, 3f, 3);
                break;
            case 5:
                yield return new WaitForSeconds(0.04f);
                list = CharacterManager.instance.GetCharacterInRect(Character.TEAM.ENEMY, caster.cachedTransform.position + new Vector3(1.5f * caster.GetDirection(), 0f, 0f), 3f, 3f, 3);
                break;
            default:
                list = null;
                break;
        }

        if (list.Count > 0)
        {
            GameManager.timeScale = 0.55f;
            int count = list.Count;
            CameraFollow.instance.setCameraSize(6.5f);
            for (int i = 0; i < count; i++)
            {
                yield return new WaitForSeconds(0.025f);
                var effectPos = (Vector2)(list[i].cachedTransform.position + new Vector3(0f, 0.75f, 0f));
                // Places the spark 0.75 above the target, then pulls it 0.3 units back toward the
                // caster.
                effectPos += (((Vector2)caster.cachedTransform.position - effectPos).normalized) * 0.3f;
                var effect = EffectManager.instance.playEffect(EffectManager.effectType.HitEffect5, effectPos).transform;
                effect.transform.localScale = Vector2.one * Random.Range(4f, 5f);
                list[i].cameraAnimation.Play();
                list[i].PlayAnimation("Damage", false, 0.1f);
                list[i].SetVelocity(new Vector3(1f * caster.GetDirection(), 0f, 0f));
                // Each hit deals 35 plus the player's fixedDamage; a target killed by it is then
                // launched harder, 4 sideways and 2 in z.
                list[i].DecHP(DAMAGE + m_caster.fixedDamage, 0.3f);
                if (list[i].isDead())
                {
                    list[i].SetVelocity(new Vector3(4f * caster.GetDirection(), 0f, 2f));
                }
            }
        }

        // A hit waits 0.01 s before normal speed returns, a miss 0.0525 s.
        if (list.Count >= 1)
        {
            yield return new WaitForSeconds(0.01f);
        }
        else
        {
            yield return new WaitForSeconds(0.0525f);
        }

        GameManager.timeScale = 1f;
        yield return new WaitForSeconds(0.05f);
        CameraFollow.instance.setCameraSize(7f);
        caster.PlayAnimation("Idle", true, 0.1f);
        m_caster.StartCoroutine("BeatDelay");
        yield break;
    }
}
