using System.Collections.Generic;



/// <summary>
/// Maps a skill index to one shared skill object.
/// </summary>
public class SkillManager : Singleton<SkillManager>
{
    /// <summary>
    /// Static cache: every caster shares one instance per index, so fields such as m_caster are
    /// overwritten by each cast.
    /// </summary>
    private static Dictionary<int, Skill> m_cachedSkills = new Dictionary<int, Skill>();

    public static Skill GetSkill(int skillIndex)
    {
        Skill ret = null;
        // Instances are created on the first request only; later calls return the same object.
        if (!m_cachedSkills.ContainsKey(skillIndex))
        {
            switch (skillIndex)
            {
                case 102:
                    m_cachedSkills.Add(skillIndex, new SkillCharge());
                    break;
                case 104:
                    m_cachedSkills.Add(skillIndex, new SkillThor());
                    break;
                case 108:
                    m_cachedSkills.Add(skillIndex, new SkillBombing());
                    break;
                case 202:
                    m_cachedSkills.Add(skillIndex, new SkillBunkerHeal());
                    break;
                case 208:
                    m_cachedSkills.Add(skillIndex, new SkillGetOut());
                    break;
                case 205:
                    m_cachedSkills.Add(skillIndex, new SkillWarp());
                    break;
                case 306:
                    m_cachedSkills.Add(skillIndex, new SkillFindBunker());
                    break;
                case 307:
                    m_cachedSkills.Add(skillIndex, new SkillInvincible());
                    break;
                case 308:
                    m_cachedSkills.Add(skillIndex, new SkillStun());
                    break;
                default:
                    break;
            }
        }
        ret = m_cachedSkills[skillIndex];

        return ret;
    }
}
