/*
 * A pooled fireball whose child sprite flies through four local waypoints, out and back, damaging
 * enemies it passes. Each enable restarts the flight coroutine. Each frame it eases the child
 * toward the current waypoint and queries enemies within 1 unit; each enemy not yet hit on this
 * leg takes damage, knockback, a hit effect and a brief slow-motion zoom. At each waypoint a push
 * effect plays and the next leg begins. After the last one the fireball waits 0.2 s of scaled time
 * and recycles itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FireBall : ObjectBase
{
    private Transform m_fireBallTransform;
    public float Damage = 50f;

    private void Awake()
    {
        // Child 0 is the visible ball that moves; the root stays in place, and the waypoints are
        // in its local space.
        m_fireBallTransform = cachedTransform.GetChild(0).transform;
    }

    private void OnEnable()
    {
        StopCoroutine("fireballMoveUpdate");
        // Restarts the flight from the origin each time the pooled object is enabled.
        StartCoroutine("fireballMoveUpdate");
    }

    private IEnumerator fireballMoveUpdate()
    {
        var alreadyHit = new List<Character>();
        m_fireBallTransform.localPosition = Vector3.zero;
        var position = Vector3.zero;
        var targetPosition = new Vector3[]
        {
            new Vector3(3, -0.3f, 0), 
            new Vector3(6f, 0.0f, 0),
            new Vector3(3.1f, +0.3f, 0), 
            new Vector3(0, 0.0f, 0)
        };
        var curTargetIndex = 0;
        var recycleTimer = 0f;

        while (true)
        {
            if (GameManager.isPause )
            {
                yield return null;
                continue;
            }

            position = m_fireBallTransform.localPosition;
            // The lerp factor is frame time × timeScale × 16; at 60 fps and timeScale 1 that is
            // about 0.27, so the ball covers roughly a quarter of the remaining distance per
            // frame.
            position = Vector3.Lerp(position, targetPosition[curTargetIndex], Time.deltaTime * GameManager.timeScale*16 );
            var hitCharacters =
                Singleton<CharacterManager>.instance.GetCharacterInRange(Character.TEAM.ENEMY,
                    m_fireBallTransform.position, 1f, new Vector2(0f, 0.5f));
            
            var count = hitCharacters.Count;
            for (int i = 0; i < count; i++)
            {
                var hitCount = 0;
                // alreadyHit holds the enemies already hit on the current leg. It is cleared at
                // each waypoint, so the same enemy can be hit again on the next leg.
                for (int a = 0; a < alreadyHit.Count; a++)
                {
                    if (alreadyHit[a] == hitCharacters[i])
                    {
                        hitCount++;
                    }
                }

                if (hitCount == 0)
                {
                    // Each fresh hit sets game time to 0.1 and camera size to 6.6 for 0.04 s, then
                    // back to 1 and 7; the coroutine waits here, so several hits in one frame each
                    // add a pause.
                    GameManager.timeScale = 0.1f;
                    Singleton<CameraFollow>.instance.setCameraSize(6.6f);
                    var effectPos =
                        (Vector2)(hitCharacters[i].cachedTransform.position + new Vector3(0f, 0.75f, 0f));
                    effectPos += ((Vector2)m_fireBallTransform.position - effectPos).normalized * 0.3f;
                    Transform effect =
                        Singleton<EffectManager>.instance.playEffect(EffectManager.effectType.HitEffect5,
                            effectPos).transform;
                    effect.transform.localScale = Vector2.one * Random.Range(4f, 5f);
                    hitCharacters[i].cameraAnimation.Play();
                    hitCharacters[i].PlayAnimation("Damage", false, 0.1f);
                    hitCharacters[i].DecHP(Damage, 0.3f);
                    hitCharacters[i].SetVelocity(new Vector3(1f * hitCharacters[i].GetDirection(), 0f, 0f));
                    alreadyHit.Add(hitCharacters[i]);
                    
                    yield return new WaitForSeconds(0.04f);
                    Singleton<CameraFollow>.instance.setCameraSize(7);
                    GameManager.timeScale = 1;
                }
            }

            // The lerp only approaches the waypoint, so being within 0.2 units counts as reaching
            // it.
            if (Vector3.Distance(position, targetPosition[curTargetIndex]) <= 0.2)
            {
                if (curTargetIndex < targetPosition.Length - 1)
                {
                    alreadyHit.Clear();
                    if (curTargetIndex == 0)
                    {
                        Singleton<EffectManager>.instance.playEffect(EffectManager.effectType.PushEffect,
                            m_fireBallTransform.position, new Vector3(270, 0, 0));
                    }
                    else if (curTargetIndex == 1)
                    {
                        // The middle push effect is turned according to the player's facing.
                        Singleton<EffectManager>.instance.playEffect(EffectManager.effectType.PushEffect,
                            m_fireBallTransform.position,
                            new Vector3(0, Singleton<CharacterManager>.instance.Player.GetDirection() * 270, 0));
                    }
                    else if (curTargetIndex == 2)
                    {
                        Singleton<EffectManager>.instance.playEffect(EffectManager.effectType.PushEffect,
                            m_fireBallTransform.position, new Vector3(90, 0, 0));
                    }

                    curTargetIndex++;
                }
                else if ((recycleTimer += (Time.deltaTime * GameManager.timeScale)) >= 0.2f)
                {
                    // Reached only at the last waypoint, where the timer gathers scaled time;
                    // after 0.2 s the fireball goes back to the pool under its own name and the
                    // coroutine ends.
                    ObjectPool.Recycle(name, cachedGameObject);
                    break;
                }
            }

            // The new position is written back only after hit handling.
            m_fireBallTransform.localPosition = position;

            yield return null;
        }
    }
}
