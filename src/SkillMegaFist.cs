/*
 * Performs the mega fist strike, in which the caster lunges forward and enemies in a box ahead are
 * hit one after another under heavy slow motion. Each hit gets an effect, knockback and damage.
 * Then time scale, camera zoom and the idle animation are restored and BeatDelay is started on the
 * caster.
 */
using UnityEngine;
using System.Collections;

public class SkillMegaFist : Skill
{
    private const float DAMAGE = 100f;

    CharacterPlayer m_caster;

    public SkillMegaFist() { }

	public override IEnumerator Action(Character caster)
    {
        m_caster = (CharacterPlayer)caster;
        caster.PlayAnimation("MegaFist", false, 0.1f);
        caster.SetVelocity(new Vector3(4f * caster.GetDirection(), 0f, 0f));

        float width = 2.8f + (float)StatManager.instance.getValue(StatManager.SkillName.HundredPalms);
        float height = 2f + (float)StatManager.instance.getValue(StatManager.SkillName.HundredPalms);
        int splash = (int)((float)StatManager.instance.getValue(StatManager.SkillName.Splash));

        // Searches a 3 by 3 box around a point 1.5 units ahead in the facing direction.
        var list = CharacterManager.instance.GetCharacterInRect(Character.TEAM.ENEMY, caster.cachedTransform.position + new Vector3(1.5f * caster.GetDirection(), 0f, 0f), 3f, 3f, 5);
        if (list.Count > 0)
        {
            GameManager.timeScale = 0.1f;
            int count = list.Count;
            CameraFollow.instance.setCameraSize(5.5f);
            for (int i = 0; i < count; i++)
            {
                // With time scale at 0.1 and a 0.12 s wait before each hit, the hits land in
                // sequence rather than all at once.
                yield return new WaitForSeconds(0.12f);
                var effectPos = (Vector2)(list[i].cachedTransform.position + new Vector3(0f, 0.75f, 0f));
                effectPos += (((Vector2)caster.cachedTransform.position - effectPos).normalized) * 0.3f;
                var effect = EffectManager.instance.playEffect(EffectManager.effectType.HitEffect5, effectPos).transform;
                effect.transform.localScale = Vector2.one * Random.Range(4f, 5f);
                list[i].cameraAnimation.Play();
                list[i].PlayAnimation("Damage", false, 0.1f);
                list[i].SetVelocity(new Vector3(1f * caster.GetDirection(), 0f, 0f));
                // Damage comes from the FalconPunch stat value, not from DAMAGE; a target killed
                // by it is launched 30 units sideways.
                list[i].DecHP((float)StatManager.instance.getValue(StatManager.SkillName.FalconPunch), 0.3f);
                if (list[i].isDead())
                {
                    list[i].SetVelocity(new Vector3(30f * caster.GetDirection(), 0f, 1f));
                }
            }
        }

        // A hit shortens the pause before normal speed resumes to 0.04 s; a miss waits 0.2 s.
        if (list.Count >= 1)
        {
            yield return new WaitForSeconds(0.04f);
        }
        else
        {
            yield return new WaitForSeconds(0.2f);
        }

        GameManager.timeScale = 1f;
        yield return new WaitForSeconds(0.3f);
        CameraFollow.instance.setCameraSize(7f);
        caster.PlayAnimation("Idle", true, 0.1f);
        m_caster.StartCoroutine("BeatDelay");
		yield break;
	}
}
