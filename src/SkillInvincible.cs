/*
 * Grants every civilian temporary invincibility. Action plays a slowed, faded cast sequence,
 * attaches a pooled effect to each civilian and flags them, then starts InvincibleTimer on the
 * caster to undo both. The effect list and the running timer are static, so every instance and
 * every cast shares them. A new cast stops the pending timer before starting its own.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SkillInvincible : Skill
{
    private static List<GameObject> m_cachedEffect = new List<GameObject>();
    private static Coroutine m_prevTimer = null;

    public SkillInvincible() { }

    public override IEnumerator Action(Character caster)
    {
        caster.ZOffset = -(caster.transform.position.z + 9f);
        caster.PlayAnimation("PunchAttack5", false, 0.5f);
        InGameFadeManager.instance.FadeOut();
        ((CharacterPlayer)caster).KiEffect.Play();
        GameManager.timeScale = 0.1f;

        yield return new WaitForSeconds(0.75f);
        ((CharacterPlayer)caster).KiEffect.Stop();
        caster.PlayAnimation("PunchAttack5", false, 0.1f);

        List<Character> list = CharacterManager.instance.GetCharacter(Character.TYPE.CIVILIAN);
        for (int i = 0; i < list.Count; i++)
        {
            GameObject effect = EffectManager.instance.playEffect(EffectManager.effectType.InvincibleEffect, list[i].cachedTransform.position);
            m_cachedEffect.Add(effect);
            effect.transform.parent = list[i].cachedTransform;
            list[i].IsInvincible = true;
        }

        // Stopping the old timer leaves its effects in m_cachedEffect, so the new timer stops and
        // recycles them along with its own.
        if (m_prevTimer != null)
        {
            caster.StopCoroutine(m_prevTimer);
        }
        m_prevTimer = caster.StartCoroutine(InvincibleTimer(list));
        yield return new WaitForSeconds(0.25f);
        InGameFadeManager.instance.FadeIn();
        yield return new WaitForSeconds(0.25f);
        caster.ZOffset = 0f;
        GameManager.timeScale = 1f;
        caster.PlayAnimation("Idle", true, 0.1f);

        yield break;
    }

    public IEnumerator InvincibleTimer(List<Character> list)
    {
        float duration = ((StatManager.ActiveSkillData)StatManager.instance.getValue(StatManager.SkillName.Invincible)).skillValue1;
        // Counts down in game-scaled time, so while GameManager.timeScale is 0.1, one second of
        // real time uses up only 0.1 of the duration.
        while (duration >= 0f)
        {
            yield return null;
            duration -= Time.deltaTime * GameManager.timeScale;
        }
        for (int i = 0; i < list.Count; i++)
        {
            list[i].IsInvincible = false;
        }
        int count = m_cachedEffect.Count;
        for (int i = 0; i < count; i++)
        {
            m_cachedEffect[i].transform.GetChild(0).GetComponent<ParticleSystem>().Stop();
        }
        m_prevTimer = null;
        yield return new WaitForSeconds(2f);
        // Removes entries from the end so RemoveAt never shifts an entry that is still to be
        // recycled; count was taken before the 2-second wait.
        while (count > 0)
        {
            ObjectPool.Recycle(m_cachedEffect[count - 1].name, m_cachedEffect[count - 1]);
            m_cachedEffect.RemoveAt(count - 1);
            count--;
        }
        yield break;
    }
}
