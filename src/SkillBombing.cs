/*
 * Runs a carpet-bombing strike ahead of the player as a coroutine. It darkens the screen and
 * widens the camera, then walks a line of bomb effects forward, damaging enemies under each step.
 * The step count and the height of the damage box come from the Bombing skill data cached at the
 * start of Action. LinearBomb reads that same cache, so Action must have filled it first. After
 * the last step it waits, lifts the fade, restores camera size 7 and returns the caster to Idle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class SkillBombing : Skill
{
    const float DAMAGE = 15;

    CharacterPlayer m_caster;
    /// <summary>
    /// Refilled from StatManager on each Action call. skillValue1 sets damage, a third of it per
    /// hit, and skillValue2 sets both the step count and the damage box height.
    /// </summary>
    StatManager.ActiveSkillData m_cachedActiveSkillData;

    public override IEnumerator Action(Character caster)
    {
        this.m_cachedActiveSkillData =
            (StatManager.ActiveSkillData)Singleton<StatManager>.instance.getValue(StatManager.SkillName.Bombing);

        this.m_caster = (CharacterPlayer)caster;

        caster.PlayAnimation("PunchAttack5", false, .02f);

        // skillValue2 is truncated to an int and the loop runs range * 4 steps, so a value of 3.7
        // gives range 3 and 12 steps.
        int range = (int)this.m_cachedActiveSkillData.skillValue2;

        Transform player = caster.cachedTransform;

        // The line starts one unit in front of the player; GetDirection multiplies every offset so
        // the line runs the way the player faces.
        Vector3 pos = player.position + new Vector3(this.m_caster.GetDirection(), 0, 0);

        Singleton<InGameFadeManager>.instance.FadeOut();

        Singleton<CameraFollow>.instance.setCameraSize(8);

        // Each step advances 1.6 * i / 4, that is 0.4 units, so step 8 lands 3.2 units beyond pos.
        for (int i = 0; i < range * 4; i++)
        {

            Transform effect =
                ObjectPool.Spawn("@CarpetBomb", (Vector2)pos + new Vector2(1.6f * (i / 4.0f) * this.m_caster.GetDirection(), 6), Singleton<EffectManager>.instance.transform).transform;

            effect.position += new Vector3(Random.Range(-4f, 1f), this.m_cachedActiveSkillData.skillValue2 * UnityEngine.Random.Range(-0.3f, 0.3f), 0.0f);
            // z becomes y - 20, so effects lower on screen get a smaller z and sort in front of
            // higher ones.
            effect.position = new Vector3(effect.position.x, effect.position.y, -(20 - effect.position.y));
            // The damage box uses the step position before the random jitter, at ground height, so
            // the jitter is visual only.
            List<Character> damageTargets = Singleton<CharacterManager>.instance.GetCharacterInRect(Character.TEAM.ENEMY, pos + new Vector3(1.6f * (i / 4.0f) * this.m_caster.GetDirection(), 0),
                    8f,this.m_cachedActiveSkillData.skillValue2*0.6f);

            int targetCount = damageTargets.Count;
            for (int j = 0; j < targetCount; ++j)
            {
                damageTargets[j].cameraAnimation.Play();
                damageTargets[j].PlayAnimation("Damage", false, 0.1f);
                damageTargets[j].SetVelocity(new Vector3(1 * caster.GetDirection(), 0, 0));
                // Steps are 0.4 units apart while the box is sized 8, so one enemy can be hit on
                // many consecutive steps.
                damageTargets[j].DecHP(this.m_cachedActiveSkillData.skillValue1 / 3.0f, .3f);

                if (damageTargets[j].isDead())
                {
                    // A target killed by this hit gets a stronger push in the facing direction
                    // plus a z component of 2, replacing the push set above.
                    damageTargets[j].SetVelocity(new Vector3(4 * caster.GetDirection(), 0, 2));
                }
            }

            // 매 프레임마다 0.04f 반복 
            yield return new WaitForSeconds(0.04f);
        }              

        // The closing wait grows with range: range 3 waits 0.04 * 3 + 0.2 = 0.32 seconds.
        yield return new WaitForSeconds(0.04f * range + 0.2f);

        Singleton<InGameFadeManager>.instance.FadeIn();

        Singleton<CameraFollow>.instance.setCameraSize(7);

        caster.PlayAnimation("Idle", true, .1f);
    }

    /// <summary>
    /// Alternate line strike: after delay it runs while i &lt; Count * 1.5 (Count 4 gives 6 steps,
    /// Count 3 gives 5), each about 1.07 units apart, with a square box of half skillValue2.
    /// </summary>
    IEnumerator LinearBomb(float delay, Vector2 pos,int direction, int Count)
    {
        yield return new WaitForSeconds(delay);
        for(int i=0; i< (Count *1.5f);i++)
        {
            Transform effect =
                ObjectPool.Spawn("@CarpetBomb", pos + new Vector2(1.6f * (i / 1.5f*direction), 6), null).transform;

            effect.position += new Vector3(0, Random.Range(-.4f, .4f), 0);
            // Here z is y - 15, so lower effects again sort in front.
            effect.position = new Vector3(effect.position.x, effect.position.y, -15 + effect.position.y);

            List<Character> damageTargets = Singleton<CharacterManager>.instance.GetCharacterInRect(Character.TEAM.ENEMY, pos + new Vector2(1.6f *i/1.5f*direction,0),
                m_cachedActiveSkillData.skillValue2*.5f, m_cachedActiveSkillData.skillValue2*.5f);

            int targetCount = damageTargets.Count;
            for (int j = 0; j < targetCount; ++j)
            {
                damageTargets[j].cameraAnimation.Play();
                damageTargets[j].PlayAnimation("Damage", false, 0.1f);
                damageTargets[j].SetVelocity(new Vector3(1 * direction, 0, 0));
                damageTargets[j].DecHP(this.m_cachedActiveSkillData.skillValue1/3.0f, .3f);

                if (damageTargets[j].isDead())
                {
                    damageTargets[j].SetVelocity(new Vector3(4 * direction, 0, 2));
                }
            }

            yield return new WaitForSeconds(0.02f);
        }
    }
}
