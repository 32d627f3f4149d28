/*
 * Resolves one zombie melee hit after a 0.2 second wind-up, choosing one target in a fixed order:
 * target bunker, then target vehicle, then a character. A bunker hit can reflect damage to the
 * zombie through the Spike skill. It also adds a recovery pause for normal and giant zombies,
 * shortened by the Slowly skill value. Character hits pass a different second DecHP argument for
 * each zombie kind.
 */
using System.Collections;
using UnityEngine;
public class SkillDemolish : Skill
{
    public override IEnumerator Action(Character caster)
    {
        caster.PlayAnimation("Attack2", false, .1f);

        yield return new WaitForSeconds(0.2f);

        float damage = ((CharacterZombie)caster).damage;

        Bunker bunker = ((CharacterZombie)caster).targetBunker;
        EscapeVehicle vehicle = ((CharacterZombie)caster).targetVehicle;
        Character target = null;
        // The targeted player takes priority over any other targeted character.
        if (((CharacterZombie)caster).targetPlayer != null)
        {
            target = ((CharacterZombie)caster).targetPlayer;
        }
        else if (((CharacterZombie)caster).targetCharacter != null)
        {
            target = ((CharacterZombie)caster).targetCharacter;
        }

        if (bunker != null)
        {
            bunker.changeBunkerHP(-damage);

            if (Singleton<StatManager>.instance.getSkillLevel((int)StatManager.SkillName.Spike) != 0)
            {
                // With Spike learned, the zombie takes damage + damage * 100 / Spike value: damage
                // 10 and value 50 gives 30.
                caster.DecHP(damage + damage * 100 / (float)Singleton<StatManager>.instance.getValue(StatManager.SkillName.Spike));
            }

            if (caster.GetCharacterType() == Character.TYPE.NORMAL_ZOMBIE)
            {
                // A larger Slowly value shortens the pause: 0.4 / 2 waits 0.2 seconds, and giant
                // zombies wait twice as long.
                yield return new WaitForSeconds(0.4f / (float)Singleton<StatManager>.instance.getValue(StatManager.SkillName.Slowly));
            }
            else if (caster.GetCharacterType() == Character.TYPE.GIANT_ZOMBIE)
            {
                yield return new WaitForSeconds(0.8f / (float)Singleton<StatManager>.instance.getValue(StatManager.SkillName.Slowly));
            }
        }
        else if (vehicle != null)
        {
            vehicle.OnHit(damage);
        }
        else if (caster is CharacterCougher)
        {
            // Only cougher, fast, giant and boss zombies reach a character this way; any other
            // zombie with no bunker or vehicle target deals nothing here.
            target.DecHP(damage, .1f);
        }
        else if (caster is CharacterFast)
        {
            target.DecHP(damage, .05f);
        }
        else if (caster is CharacterGiant)
        {
            target.DecHP(damage, .2f);
        }
        else if (caster is CharacterBoss)
        {
            target.DecHP(damage, .2f);
        }

        caster.PlayAnimation("Idle", true, .1f);
    }
}
