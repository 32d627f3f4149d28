/*
 * Sends the civilians who follow the player to the nearest bunker. After the fade, the ki effect
 * and the 0.1 game-time wind-up, every civilian whose stance is FOLLOW gets that bunker as its
 * target and switches to INBUNKER. Civilians in other stances are left alone, and none change if
 * getBunkerNearest returns null. The fade, ZOffset and time scale are then restored.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class SkillFindBunker : Skill
{
    public override IEnumerator Action(Character caster)
    {
        caster.ZOffset = -(caster.transform.position.z + 9);

        caster.PlayAnimation("PunchAttack5", false, .5f);

        Singleton<InGameFadeManager>.instance.FadeOut();
        ((CharacterPlayer)caster).KiEffect.Play();

        GameManager.timeScale = 0.1f;

        yield return new WaitForSeconds(0.75f);

        ((CharacterPlayer)caster).KiEffect.Stop();

        caster.PlayAnimation("PunchAttack5", false, .1f);

        Bunker nearstBunker = Stage.instance.getBunkerNearest(caster.cachedTransform.position);


        if (nearstBunker != null)
        {
            // Each entry is cast to CharacterCivilian, so everything returned for TYPE.CIVILIAN
            // must be of that class.
            List<Character> list = Singleton<CharacterManager>.instance.GetCharacter(Character.TYPE.CIVILIAN);

            for (int i = 0; i < list.Count; i++)
            {
                if (((CharacterCivilian)list[i])._stance == CharacterCivilian.STANCE.FOLLOW)
                {
                    ((CharacterCivilian)list[i]).targetBunker = nearstBunker;
                    ((CharacterCivilian)list[i])._stance = CharacterCivilian.STANCE.INBUNKER;
                }
            }
        }

        yield return new WaitForSeconds(0.25f);

        Singleton<InGameFadeManager>.instance.FadeIn();

        yield return new WaitForSeconds(0.25f);

        caster.ZOffset = 0;
        GameManager.timeScale = 1;

        caster.PlayAnimation("Idle", true, .1f);
    }
}
