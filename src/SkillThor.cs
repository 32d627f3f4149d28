/*
 * Calls down a lightning storm around the caster under slow motion and a faded screen, sized by
 * the Thor skill's data. Bolts spawn at random points in a square, but damage is dealt only twice.
 * Afterwards time scale, fade, zoom and animation are restored.
 */
using UnityEngine;
using System.Collections;

public class SkillThor : Skill
{
    CharacterPlayer m_caster;

    private StatManager.ActiveSkillData m_cachedActiveSkillData;

    public SkillThor() { }

    public override IEnumerator Action(Character caster)
    {
        m_cachedActiveSkillData = (StatManager.ActiveSkillData)StatManager.instance.getValue(StatManager.SkillName.Thor);
        m_caster = (CharacterPlayer)caster;
        caster.PlayAnimation("PunchAttack5", false, 0.03f);
        // skillValue2 is truncated to an int and used as the side of a square around the caster,
        // e.g. 6 gives x from caster x - 3 to caster x + 3.
        int range = (int)m_cachedActiveSkillData.skillValue2;
        Rect rect = new Rect(caster.cachedTransform.position.x - (range * 0.5f), caster.cachedTransform.position.y - (range * 0.5f), range, range);

        InGameFadeManager.instance.FadeOut();
        CameraFollow.instance.setCameraSize(7.5f);
        GameManager.timeScale = 0.3f;
        for (int i = 0; i < range * 4; i++)
        {
            yield return new WaitForSeconds(0.02f);
            ObjectPool.Spawn("@ThunderBolt", new Vector2(Random.Range(rect.xMin, rect.xMax), Random.Range(rect.yMin, rect.yMax)), new Vector3(90f, 0f, 0f));
            // Damage lands only on the first and last of the range*4 bolts, each time skillValue1
            // / 0.5, so skillValue1 = 10 deals 20 per hit, 40 in total.
            if(i == 0 || i == range * 4 - 1)
            {
                var list = CharacterManager.instance.GetCharacterInRect(Character.TEAM.ENEMY, caster.cachedTransform.position, m_cachedActiveSkillData.skillValue2, m_cachedActiveSkillData.skillValue2);
                int count = list.Count;
                for (int j = 0; j < count; j++)
                {
                    list[j].cameraAnimation.Play();
                    list[j].PlayAnimation("Damage", false, 0.1f);
                    list[j].SetVelocity(new Vector3(1f * caster.GetDirection(), 0f, 0f));
                    list[j].DecHP((m_cachedActiveSkillData.skillValue1) / 0.5f, 0.3f);
                    if (list[j].isDead())
                    {
                        list[j].SetVelocity(new Vector3(4f * caster.GetDirection(), 0f, 2f));
                    }
                }
            }
        }
        // Lets the last bolts play out before restoring, e.g. range 5 waits 0.4 s.
        yield return new WaitForSeconds(0.04f * range + 0.2f);
        InGameFadeManager.instance.FadeIn();
        GameManager.timeScale = 1f;
        CameraFollow.instance.setCameraSize(7f);
        caster.PlayAnimation("Idle", true, 0.1f);
        yield break;
    }
}
