/*
 * Builds named object pools for effect and projectile prefabs once in Awake, then spawns effects
 * from them by type. Each playEffect overload maps an effectType value to a pool key with a
 * switch. Those keys must match the names given to CreatePool, so a new effect needs both a pool
 * and a case. The first overload also restarts any SpriteAnimation on the spawned object. The
 * second handles only PushEffect, which also takes a rotation. Some pools, such as the projectile
 * ones, have no effectType and are reachable only by their key through ObjectPool.
 */
using UnityEngine;

public class EffectManager : Singleton<EffectManager> {
    

    public enum effectType
    {
        HitEffect,
        HitEffect2,
        HitEffect3,
        HitEffect4,
        HitEffect5,
        DieEffect,
        PushEffect,
        Stun,
        RepairEffect,
        InvincibleEffect,
        CarSiren,
        Explosion2
    }

    void Awake()
    {


        // Each prefab loads from a Resources path. The third argument is the key that Spawn looks
        // up later, and the number is a per-pool count passed to ObjectPool.
        ObjectPool.CreatePool(Resources.Load<GameObject>("Prefabs/@Cough"), 10, "@Cough");
        ObjectPool.CreatePool(Resources.Load<GameObject>("Prefabs/@ReleaseCough"), 50, "@ReleaseCough");
        ObjectPool.CreatePool(Resources.Load<GameObject>("Prefabs/@FireBall"), 3, "@FireBall");
        ObjectPool.CreatePool(Resources.Load<GameObject>("Prefabs/@ThunderBolt"), 50, "@ThunderBolt");
        ObjectPool.CreatePool(Resources.Load<GameObject>("Prefabs/Effects/@HitEffect"), 5, "@HitEffect");
        ObjectPool.CreatePool(Resources.Load<GameObject>("Prefabs/Effects/@HitEffect2"), 5, "@HitEffect2");
        ObjectPool.CreatePool(Resources.Load<GameObject>("Prefabs/Effects/@HitEffect3"), 5, "@HitEffect3");
        ObjectPool.CreatePool(Resources.Load<GameObject>("Prefabs/Effects/@HitEffect4"), 5, "@HitEffect4");
        ObjectPool.CreatePool(Resources.Load<GameObject>("Prefabs/Effects/@HitEffect5"), 5, "@HitEffect5");
        ObjectPool.CreatePool(Resources.Load<GameObject>("Prefabs/Effects/@PushEffect"), 5, "@PushEffect");
        ObjectPool.CreatePool(Resources.Load<GameObject>("Prefabs/Effects/@DieEffect"), 100, "@DieEffect");
        ObjectPool.CreatePool(Resources.Load<GameObject>("Prefabs/Effects/@Sturn"), 20, "@Sturn");
        ObjectPool.CreatePool(Resources.Load<GameObject>("Prefabs/Effects/@TestCarSiren"), 20, "@TestCarSiren");
        ObjectPool.CreatePool(Resources.Load<GameObject>("Prefabs/Effects/@BunkerDestroyEffect"), 5, "@BunkerDestroyEffect");
        ObjectPool.CreatePool(Resources.Load<GameObject>("Prefabs/Effects/@RescueRepair"), 5, "@RescueRepair");
        ObjectPool.CreatePool(Resources.Load<GameObject>("Prefabs/Effects/@ShelterHitEffect"), 100, "@ShelterHitEffect");
        ObjectPool.CreatePool(Resources.Load<GameObject>("Prefabs/Effects/@Invincible"), 100, "@Invincible");
        ObjectPool.CreatePool(Resources.Load<GameObject>("Prefabs/Effects/@BunkerHealEffect"), 10, "@BunkerHealEffect");
        ObjectPool.CreatePool(Resources.Load<GameObject>("Prefabs/Effects/@ExplosionEffect2"), 25, "@ExplosionEffect2");
        ObjectPool.CreatePool(Resources.Load<GameObject>("Prefabs/Effects/@ExplosionEffect3"), 25, "@ExplosionEffect3");
        ObjectPool.CreatePool(Resources.Load<GameObject>("Prefabs/Effects/@BunkerBombEffect"), 5, "@BunkerBombEffect");
        ObjectPool.CreatePool(Resources.Load<GameObject>("Prefabs/Effects/@CarpetBomb"), 100, "@CarpetBomb");
        ObjectPool.CreatePool(Resources.Load<GameObject>("Prefabs/Effects/@SaveEffect"), 100, "@SaveEffect");

        ObjectPool.CreatePool(Resources.Load<GameObject>("Prefabs/@Linker"), 100, "@Linker");
    }
    public GameObject playEffect(effectType type, Vector2 position)
    {
        GameObject returnObj = null;
        switch (type)
        {
            case effectType.HitEffect:
                returnObj = ObjectPool.Spawn("@HitEffect", position);
                break;
            case effectType.HitEffect2:
                returnObj = ObjectPool.Spawn("@HitEffect2", position);
                break;
            case effectType.HitEffect3:
                returnObj = ObjectPool.Spawn("@HitEffect3", position);
                break;
            case effectType.HitEffect4:
                returnObj = ObjectPool.Spawn("@HitEffect4", position);
                break;
            case effectType.HitEffect5:
                returnObj = ObjectPool.Spawn("@HitEffect5", position);
                break;
            case effectType.DieEffect:
                returnObj = ObjectPool.Spawn("@DieEffect", position);
                break;
            
            case effectType.Stun:
                returnObj = ObjectPool.Spawn("@Sturn", position);
                break;
            case effectType.RepairEffect:
                returnObj = ObjectPool.Spawn("@RescueRepair", position);
                break;
            case effectType.InvincibleEffect:
                returnObj = ObjectPool.Spawn("@Invincible", position);
                break;
            case effectType.CarSiren:
                returnObj = ObjectPool.Spawn("@TestCarSiren", position);
                break;
            case effectType.Explosion2:
                returnObj = ObjectPool.Spawn("@ExplosionEffect2", position);
                break;
        }
        // Pooled objects are reused, so the sprite animation is reset with init and started with
        // PlayAwake on every spawn, which makes it begin from the start each time.
        SpriteAnimation animation = returnObj.GetComponent<SpriteAnimation>();
        if(animation != null)
        {
            animation.init();
            animation.PlayAwake();
        }
        return returnObj;
    }

    public GameObject playEffect(effectType type, Vector2 position, Vector2 rotation)
    {
        // Only PushEffect is handled here; any other type returns null without spawning anything.
        switch (type)
        {
            case effectType.PushEffect:
                return ObjectPool.Spawn("@PushEffect", position, rotation);
        }
        return null;
    }
}
