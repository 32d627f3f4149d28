/*
 * Cures coughers in a box ahead of the caster. Each one is cured, set to IDLE, played Damage and
 * bounced upward. After one second each is replaced by a new civilian at its spot that keeps its
 * last move direction and appearance, says it is healthy, and lowers the game's cougher count. The
 * old character is removed only after that wait, so it stays visible during the bounce. The camera
 * zooms to 5.5 only when at least one cougher was found, and is reset to 7 at the end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class SkillCure : Skill
{
    public override IEnumerator Action(Character caster)
    {
        caster.PlayAnimation("player", false, 0.1f);

        // Only the coughers among the enemy-team hits are cured; other zombies in the box are left.
        List<Character> damageTargets = Singleton<CharacterManager>.instance.GetCharacterInRect(Character.TEAM.ENEMY, caster.cachedTransform.position + new Vector3(1.5f * caster.GetDirection(), 0), 3, 3, 3); // maxcount 명시 광역이지만 최대3명
        // RemoveAll drops every non-cougher, so the CharacterCougher cast in the loop below holds
        // for each entry.
        damageTargets.RemoveAll(target => !(target is CharacterCougher));
        if (damageTargets.Count > 0)
        {
            int targetCount = damageTargets.Count;

            Singleton<CameraFollow>.instance.setCameraSize(5.5f);

            for (int i = 0; i < targetCount; ++i)
            {
                // 기침환자 치료 로직 구현 
                ((CharacterCougher)damageTargets[i]).Cure();
                damageTargets[i].SetState(Character.STATE.IDLE);
                damageTargets[i].PlayAnimation("Damage", false, 0.1f);
                damageTargets[i].SetVelocity(new Vector3(0, 0, 4));
                
            }
        }

        yield return new WaitForSeconds(1.0f) ;

        if ( damageTargets.Count > 0 )
        {
            for( int i=0 , count = damageTargets.Count; i< count; ++i )
            {
                // The same list is walked after the wait, so each civilian takes the position the
                // cougher has at that moment.
                CharacterCivilian civilian = Singleton<CharacterManager>.instance.CreateCharacter(Character.TYPE.CIVILIAN, damageTargets[i].cachedTransform.position) as CharacterCivilian;

                civilian.SetLastDirection(damageTargets[i].lastMoveDirection);
                civilian.SetStyle(damageTargets[i].characterAttr);

                Singleton<TextBalloonManager>.instance.CreateBalloon("I'm healthy!", civilian.cachedTransform, 1.5f, false);
                Singleton<GameManager>.instance.DeCougherCount();
                Singleton<CharacterManager>.instance.RemoveCharacter(damageTargets[i]);
            }
        }
        
        Singleton<CameraFollow>.instance.setCameraSize(7);

        caster.PlayAnimation("Idle", true, 0.1f);
    }
}
