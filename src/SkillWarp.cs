/*
 * Coroutine skill that hides the player, moves them to the nearest bunker and shows them again,
 * slowing the camera's follow speed while they travel.
 */
using System.Collections;
using UnityEngine;

public class SkillWarp : Skill
{
    public override IEnumerator Action(Character caster)
    {
        caster.PlayAnimation("Idle", true);
        caster.PlayAnimation("Damage", false, 0.1f);

        // The caster must be a CharacterPlayer, or this cast throws.
        CharacterPlayer character = (CharacterPlayer)caster;

        character.WarpEffect.Play();

        yield return new WaitForSeconds(0.2f);

        character.spriteAnimation.targetRenderer.enabled = false;
        character.cachedTransform.GetChild(0).gameObject.SetActive(false);

        CameraFollow.instance.cameraSpeed = 4;

        character.WarpEffect.Stop();

        float distance = 0;
        Bunker targetBunker = null;
        // Linear scan for the closest bunker: i == 0 seeds the minimum, so with distances 5, 3 and
        // 8 the second bunker wins.
        for (int i = 0; i < Stage.instance.bunkers.Count; ++i)
        {
            float calcDis = Vector2.Distance(caster.transform.position, Stage.instance.bunkers[i].transform.position);
            if (distance > calcDis || i == 0)
            {
                distance = calcDis;
                targetBunker = Stage.instance.bunkers[i];
            }
        }

        // The player lands 2 units below the bunker's position while still hidden.
        caster.transform.position = (Vector2)targetBunker.transform.position + new Vector2(0, -2f);

        yield return new WaitForSeconds(0.5f);

        character.spriteAnimation.targetRenderer.enabled = true;
        character.cachedTransform.GetChild(0).gameObject.SetActive(true);

        CameraFollow.instance.cameraSpeed = 14f;

        caster.PlayAnimation("Idle", true);
    }

}
