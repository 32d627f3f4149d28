/*
 * Fires three thunderbolts in a line ahead of the caster, at 1.6, 3.2 and 4.8 units with a random
 * y offset of up to 1.2. It then points the camera back at the player and restores zoom, time
 * scale and the idle animation.
 */
using UnityEngine;
using System.Collections;

public class SkillThunderBolt : Skill
{
    private const float DAMAGE = 30f;

    public SkillThunderBolt() { }

	public override IEnumerator Action(Character caster)
    {
        caster.PlayAnimation("Punch", false, 0.35f);
        for (int i = 0; i < 3; i++)
        {
            var thunderBolt = ObjectPool.Spawn("@ThunderBolt", (caster.cachedTransform.position + new Vector3((i + 1) * 1.6f * caster.GetDirection(), Random.Range(-1.2f, 1.2f), 0f)), new Vector3(90f, 0f, 0f)).GetComponent<ThunderBolt>();
            thunderBolt.shootThunderBolt();
            // Dividing by GameManager.timeScale keeps the spacing in game time, e.g. at 0.5 the
            // wait is 0.6 s.
            yield return new WaitForSeconds(0.3f / GameManager.timeScale);
        }
        CameraFollow.instance.playerTransform = CharacterManager.instance.Player.cachedTransform;
        CameraFollow.instance.setCameraSize(7f);
        GameManager.timeScale = 1f;
        caster.PlayAnimation("Idle", true, 0.1f);
        yield break;
    }
}
