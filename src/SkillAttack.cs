/*
 * Runs one punch of a combo per Action call, keeping the combo count and the pending reset
 * coroutine between calls. Each instance must therefore serve a single caster. The count cycles
 * from 1 to the BeatDown stat. On the last beat, with FalconPunch learned, it hands over to
 * SkillMegaFist. Otherwise it animates, hits enemies in a box ahead with a zoom and slow-motion,
 * breaks breakable objects, restores camera size 7 and timeScale 1, then starts BeatDelay.
 * BeatDelay resets the count after 0.5 seconds unless the next Action cancels it first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillAttack : Skill {
    private CharacterPlayer m_caster;
    private int m_nBeatCount = 0;
    private Coroutine m_BeatDelay;


    public override IEnumerator Action(Character caster) {
        // The caster must be a CharacterPlayer, since m_caster's fields are read later.
        m_caster = caster as CharacterPlayer;

        // Truncated to int; it must be at least 1, because it is used as a modulus below.
        var beat = (int)(float)StatManager.instance.getValue(StatManager.SkillName.BeatDown);

        //코루틴 캔슬 해줘야함
        if (m_BeatDelay != null) {
            // Cancelling keeps the pending reset from zeroing the count in the middle of this
            // combo.
            caster.StopCoroutine(m_BeatDelay);
            m_BeatDelay = null;
        }

        AudioManager.Instance.Play(AudioManager.ButtonEffectSoundType.Punch);
        // With beat 5 the count runs 1,2,3,4,5 and then wraps 5%5=0 to 1; if beat drops from 5 to
        // 3 while the count is 4, the next punch becomes 4%3+1=2.
        m_nBeatCount %= beat;
        m_nBeatCount++;
        if (m_nBeatCount == beat && StatManager.instance.getSkillLevel((int)StatManager.SkillName.FalconPunch) > 0) {
            // This branch ends without the camera/timeScale restore or BeatDelay below, so the
            // count stays at beat and wraps to 1 on the next call.
            yield return caster.StartCoroutine(new SkillMegaFist().Action(caster));
            yield break;
        }

        // Only count 5 gets the slower wind-up; counts above 5 match no case in the switch and
        // deal no damage.
        if (m_nBeatCount == 5) {
            caster.PlayAnimation("PunchAttack" + m_nBeatCount, false, 0.2f);
            yield return new WaitForSeconds(0.1f);
        } else {
            caster.PlayAnimation("PunchAttack" + m_nBeatCount, false, 0.1f);
            yield return new WaitForSeconds(0.04f);
        }

        float width = 2.8f + (float)StatManager.instance.getValue(StatManager.SkillName.HundredPalms);
        float height = 2f + (float)StatManager.instance.getValue(StatManager.SkillName.HundredPalms);
        float splash = (float)StatManager.instance.getValue(StatManager.SkillName.Splash);
        // The box is 2.8 by 2 units plus the HundredPalms value on each side, centred 0.8 ahead
        // scaled by GetDirection; the Splash value goes in truncated to int.
        List<Character> list = CharacterManager.instance.GetCharacterInRect(Character.TEAM.ENEMY, caster.cachedTransform.position + new Vector3(0.8f * caster.GetDirection(), 0, 0), width, height, (int)splash);
        switch (m_nBeatCount) {
            case 1:
            case 2:
            case 3:
            case 4:
                if (list.Count > 0) {
                    int length = list.Count;

                    // The zoom and GameManager.timeScale hold through every hit until the restore
                    // after the switch.
                    CameraFollow.instance.setCameraSize(6.5f);
                    GameManager.timeScale = 0.45f;
                    for (int i = 0; i < length; i++) {
                        // Targets are hit one at a time, 0.04 s apart, so three targets take about
                        // 0.12 s.
                        yield return new WaitForSeconds(0.04f);

                        #region 이펙트
                        Vector2 effectPos = list[i].cachedTransform.position + new Vector3(0, 0.75f, 0);
                        // The effect sits 0.75 above the target, pulled 0.3 units toward the
                        // caster.
                        effectPos += ((Vector2)caster.cachedTransform.position - effectPos).normalized * 0.3f;
                        var hitEffect = EffectManager.instance.playEffect(EffectManager.effectType.HitEffect5, effectPos).transform;
                        hitEffect.transform.localScale = Vector2.one * Random.Range(4f, 5f);
                        #endregion
                        list[i].cameraAnimation.Play();
                        list[i].PlayAnimation("Damage", false, 0.1f);
                        // Bosses take damage but no knockback; any target that dies is launched
                        // harder, bosses included.
                        if (list[i] is CharacterBoss == false) {
                            list[i].SetVelocity(new Vector3(2f * caster.GetDirection(), 0f, 0f));
                        }
                        list[i].DecHP(m_caster.fixedDamage, 0.3f);
                        if (list[i].isDead()) {
                            list[i].SetVelocity(new Vector3(4f * caster.GetDirection(), 0f, 2f));
                        }
                    }
                }

                // The pause is shorter after a hit (0.01 s) than after a miss (0.035 s).
                if (list.Count >= 1) {
                    yield return new WaitForSeconds(0.01f);
                } else {
                    yield return new WaitForSeconds(0.035f);
                }
                break;
            case 5:
                if (list.Count > 0) {
                    int length = list.Count;

                    // The finisher zooms closer, slows to 0.1 and spaces hits 0.08 s apart; it
                    // launches every target upward, bosses too, and deals 2.5×fixedDamage, so 40
                    // becomes 100.
                    CameraFollow.instance.setCameraSize(3f);
                    GameManager.timeScale = 0.1f;
                    for (int i = 0; i < length; i++) {
                        yield return new WaitForSeconds(0.08f);
                        #region 이펙트
                        Vector2 effectPos = list[i].cachedTransform.position + new Vector3(0.2f, 0.75f, 0);
                        effectPos += ((Vector2)caster.cachedTransform.position - effectPos).normalized * 0.15f;
                        var hitEffect = EffectManager.instance.playEffect(EffectManager.effectType.HitEffect5, effectPos).transform;
                        hitEffect.transform.localScale = Vector2.one * Random.Range(1f, 2f);
                        #endregion
                        list[i].cameraAnimation.Play();
                        list[i].PlayAnimation("Damage", false, 0.1f);
                        list[i].SetVelocity(new Vector3(2f * caster.GetDirection(), 0f, 5f));
                        list[i].DecHP(m_caster.fixedDamage * 2.5f, 0.3f);
                        if (list[i].isDead()) {
                            list[i].SetVelocity(new Vector3(8f * caster.GetDirection(), 0f, 7f));
                        }
                    }
                }

                if (list.Count >= 1) {
                    yield return new WaitForSeconds(0.1f);
                } else {
                    yield return new WaitForSeconds(0.2f);
                }
                break;
        }

        {
            // Breakables are checked on every punch, hit or miss, in a 3 by 1.3 box one facing
            // step ahead and 0.5 up; only BROKEN InteractionObjects are triggered.
            Vector3 pos = m_caster.cachedTransform.position;
            int dir = m_caster.GetDirection();
            pos.x += dir;
            pos.y += 0.5f;
            var collisions = CollisionManager.instance.GetCollisionList(pos, new Vector2(3f, 1.3f), false);
            if (collisions != null) {
                for (int i = 0; i < collisions.Count; i++) {
                    var result = collisions[i];
                    if (result is InteractionObject && ((InteractionObject)result).InterType == InteractionObject.InteractionType.BROKEN) {
                        ((InteractionObject)result).Interact();
                    }
                }
            }
        }
        // Sets size 7 and timeScale 1 outright rather than restoring what they were before the
        // punch.
        CameraFollow.instance.setCameraSize(7f);
        GameManager.timeScale = 1f;
        caster.PlayAnimation("Idle", true, 0.1f);

        // The handle is kept so the next Action can stop this reset.
        m_BeatDelay = m_caster.StartCoroutine(BeatDelay());
    }

    private IEnumerator BeatDelay() {
        float timer = 0.5f;

        // Counts down 0.5 s of GameManager-scaled time; at timeScale 0 it never ends.
        while (timer > 0) {
            yield return null;
            timer -= Time.deltaTime * GameManager.timeScale;
        }
        m_BeatDelay = null;
        // With no punch inside the window, the next Action starts again at count 1.
        m_nBeatCount = 0;
        yield break;
    }
}
