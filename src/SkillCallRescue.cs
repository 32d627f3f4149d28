/*
 * Summons two rescuers. The caster plays a charge animation while the camera zooms to 3 and the
 * screen fades. A ki effect plays and GameManager.timeScale drops to 0.1. Then two RESCUE
 * characters appear one unit to each side of the caster. The fade, ZOffset, camera size 7 and time
 * scale are restored before the caster goes Idle.
 */
using UnityEngine;
using System.Collections;
public class SkillCallRescue : Skill
{
    public override IEnumerator Action(Character caster)
    {
        caster.ZOffset = -(caster.transform.position.z + 9);

        caster.PlayAnimation("PunchAttack5", false, .5f);

        Singleton<CameraFollow>.instance.setCameraSize(3);

        Singleton<InGameFadeManager>.instance.FadeOut();
        ((CharacterPlayer)caster).KiEffect.Play();

        // This is GameManager's scale, not Unity's, so the WaitForSeconds delays below still run
        // in normal Unity time.
        GameManager.timeScale = 0.1f;

        yield return new WaitForSeconds(0.75f);

        ((CharacterPlayer)caster).KiEffect.Stop();

        caster.PlayAnimation("PunchAttack5", false, .1f);

        Singleton<CharacterManager>.instance.CreateCharacter(
            Character.TYPE.RESCUE,
            caster.transform.position + new Vector3(-1, 0, 0));

        Singleton<CharacterManager>.instance.CreateCharacter(
            Character.TYPE.RESCUE,
            caster.transform.position + new Vector3(1, 0, 0));

        yield return new WaitForSeconds(0.25f);

        Singleton<InGameFadeManager>.instance.FadeIn();

        yield return new WaitForSeconds(0.25f); ;

        caster.ZOffset = 0;

        Singleton<CameraFollow>.instance.setCameraSize(7);

        GameManager.timeScale = 1;

        caster.PlayAnimation("Idle", true, .1f);
    }
}
