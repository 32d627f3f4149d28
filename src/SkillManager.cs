/*
 * Maps a skill index from StatManager.SkillName to a Skill object, creating each one on first
 * request and caching it in a static dictionary. Later calls with the same index return that same
 * instance. Because instances are shared, any state a skill keeps in its fields carries over
 * between uses.
 */
using System.Collections.Generic;



public class SkillManager : Singleton<SkillManager>
{
    private static Dictionary<int, Skill> m_cachedSkills = new Dictionary<int, Skill>();

    public static Skill GetSkill(int skillIndex)
    {
        // Only the nine listed indices are ever added; for any other index nothing is cached and
        // the final dictionary lookup throws KeyNotFoundException.
        if (!m_cachedSkills.ContainsKey(skillIndex))
        {
            switch (skillIndex)
            {
                case (int)StatManager.SkillName.Charge:
                    m_cachedSkills.Add(skillIndex, new SkillCharge());
                    break;
                case (int)StatManager.SkillName.Thor:
                    m_cachedSkills.Add(skillIndex, new SkillThor());
                    break;
                case (int)StatManager.SkillName.Bombing:
                    m_cachedSkills.Add(skillIndex, new SkillBombing());
                    break;
                case (int)StatManager.SkillName.Heal:
                    // The Heal index is served by SkillBunkerHeal, and GoBunker below by
                    // SkillFindBunker.
                    m_cachedSkills.Add(skillIndex, new SkillBunkerHeal());
                    break;
                case (int)StatManager.SkillName.GetOut:
                    m_cachedSkills.Add(skillIndex, new SkillGetOut());
                    break;
                case (int)StatManager.SkillName.Warp:
                    m_cachedSkills.Add(skillIndex, new SkillWarp());
                    break;
                case (int)StatManager.SkillName.GoBunker:
                    m_cachedSkills.Add(skillIndex, new SkillFindBunker());
                    break;
                case (int)StatManager.SkillName.Invincible:
                    m_cachedSkills.Add(skillIndex, new SkillInvincible());
                    break;
                case (int)StatManager.SkillName.StunAll:
                    m_cachedSkills.Add(skillIndex, new SkillStun());
                    break;
                default:
                    break;
            }
        }
        return m_cachedSkills[skillIndex];
    }
}
