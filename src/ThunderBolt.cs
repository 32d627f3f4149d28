/*
 * Pooled lightning strike that hits every enemy near it one after another, with a short slowdown
 * and camera zoom for each. While it has hit someone, the camera follows the strike; afterwards
 * the camera goes back to the player and the bolt returns to the pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ThunderBolt : ObjectBase {
    public float damage;

    public void shootThunderBolt()
    {
        // Stopping by name first means a second shot restarts the run instead of running two at
        // once.
        StopCoroutine("thunderBoltUpdate");
        StartCoroutine("thunderBoltUpdate");
    }

    IEnumerator thunderBoltUpdate()
    {
        List<Character> enemies = Singleton<CharacterManager>.instance.GetCharacterInRange(Character.TEAM.ENEMY, cachedTransform.position.ToVec2(), 2.5f, new Vector2(0f, 0.5f));
        if (enemies.Count >= 1)
        {
            // The camera is pointed at the bolt only if at least one enemy is in range.
            Singleton<CameraFollow>.instance.playerTransform = cachedTransform;
        }
        for (int i = 0; i < enemies.Count; ++i)
        {
            enemies[i].PlayAnimation("Damage", false, 0.1f);
            enemies[i].DecHP(damage, 0.3f);
            enemies[i].cameraAnimation.Play();
            // Enemies are pushed along the player's facing, not away from the bolt.
            enemies[i].SetVelocity(new Vector3(5f * Singleton<CharacterManager>.instance.Player.GetDirection(), 0f, 0f));
            Vector2 effectPos = enemies[i].cachedTransform.position.ToVec2() + new Vector2(0f, 0.75f);
            // The hit effect sits 0.75 above the enemy, moved 0.3 units toward the bolt.
            effectPos += (cachedTransform.position.ToVec2() - effectPos).normalized * 0.3f;
            Transform effect = Singleton<EffectManager>.instance.playEffect(EffectManager.effectType.HitEffect5, effectPos).transform;
            effect.transform.localScale = Vector2.one * UnityEngine.Random.Range(4f, 5f);
            GameManager.timeScale = 0.8f;
            Singleton<CameraFollow>.instance.setCameraSize(6f);
            // GameManager.timeScale is 0.8 here, so each enemy takes about 0.0625 s; three enemies
            // take about 0.19 s in all before the 0.6 s wait.
            yield return new WaitForSeconds(0.05f / GameManager.timeScale);

            if (enemies[i].isDead())
            {
                // An enemy that died from the hit is thrown harder along its own facing and upward
                // on z.
                enemies[i].SetVelocity(new Vector3(12f * enemies[i].GetDirection(), 0f, 4f));
            }

            GameManager.timeScale = 1f;
        }

        yield return new WaitForSeconds(0.6f);

        // The camera goes back to the player only if it still points at this bolt.
        if (Singleton<CameraFollow>.instance.playerTransform == cachedTransform)
        {
            Singleton<CameraFollow>.instance.playerTransform = Singleton<CharacterManager>.instance.Player.cachedTransform;
        }
        // The bolt goes back to the pool under its object name after the camera has been handed
        // back.
        ObjectPool.Recycle(name, cachedGameObject);

        yield break;
    }
}
