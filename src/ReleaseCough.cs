/*
 * A pooled hazard that damages allies standing in an arc around its spawn point. On enable it
 * plays its grandchild particle system, fixes the position, broadcasts a COUGH event, resets its
 * timer and joins a static list. On each unpaused frame it hurts allies in range, and once
 * Duration has passed it returns itself to the "@ReleaseCough" pool. OnDisable removes it from the
 * list that GetCoughs exposes.
 */
using System.Collections.Generic;
using UnityEngine;

public class ReleaseCough : ObjectBase {
    public float Damage = 100f;     //도트데미지
    public float Radius = 1f;       //범위
    public float Angle = 0f;        //파티클 방향
    public float Duration = 1f;     //지속시간

    static List<ReleaseCough> _instanceList = new List<ReleaseCough>();

    Vector2 position;
    float timer = 0f;
    ParticleSystem _particleSystem;

    void Awake() {
        // Expects the particle system on the first child of the first child.
        _particleSystem = cachedTransform.GetChild(0).GetChild(0).GetComponent<ParticleSystem>();
    }

    void OnEnable() {
        _particleSystem.Play();
        // The position is captured once, so moving the object afterwards does not move the damage
        // area.
        position = cachedTransform.position;
        Character.BroadcastEvent(Character.EVENT.COUGH, position);
        timer = 0f;
        _instanceList.Add(this);
    }

    void OnDisable() {
        _instanceList.Remove(this);
    }

    void Update() {
        if (GameManager.isPause) {
            return;
        }

        timer += Time.deltaTime * GameManager.timeScale;
        List<Character> list = CharacterManager.instance.GetCharacterInCircularArc(Character.TEAM.ALLY, position, 1f, Radius, Angle);

        int amount = list.Count;
        for (int i = 0; i < amount; i++) {
            list[i].PlayAnimation("Damage", false, 0.1f);
            // Damage is per second: 100 at deltaTime 0.02 and timeScale 1 removes 2 HP per frame,
            // about 100 over a Duration of 1.
            list[i].DecHP(Damage * Time.deltaTime * GameManager.timeScale, 0.3f);
        }

        if (timer >= Duration) {
            ObjectPool.Recycle("@ReleaseCough", gameObject);
        }
    }

    /// <summary>
    /// Returns the live static list itself, so a caller's changes alter the registry.
    /// </summary>
    public static List<ReleaseCough> GetCoughs() {
        return _instanceList;
    }
}
