/*
 * Stage objects whose behaviour comes from sheet data by id. Init loads HP, damage, range and
 * duration, binds an interaction by type and registers the object as static in the collision
 * manager. It also shows the sprite and bobbing arrow and binds an item action by id. Interact
 * runs the bound action: broken objects drop a grenade pickup with id 4 and destroy themselves,
 * attention objects set an attention point with a siren, and equip objects go to the player. A
 * held grenade's UseItem throws a projectile, and its landing damages zombies and breaks breakable
 * objects nearby.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;

public class InteractionObject : StageObject
{
    public enum InteractionType
    {
        EXPLOSIVE,
        BROKEN,
        ATTENTION,
        EQUIP
    }
    public enum ObjectEvent
    {
        NONE,
        HIT,
        THROUGH,
        LENGTH,
    }
    public InteractionType InterType;
    public float ObjectHP;
    public float Range;
    public float Damage;
    public float Duration;
    public string ObjectName;
    public SpriteRenderer ObjectRenderer;
    public Transform ArrowTransform;
    
    private UnityAction itemAction = null;
    private UnityAction interAction;
    

    public void Init(int id)
    {
        var data = Singleton<StageManager>.instance.GetObjectData(id);
        // Values are read in a fixed order: HP, damage, range, duration, so the data needs at
        // least four entries.
        ObjectHP = data.Values[0];
        Damage = data.Values[1];
        Range = data.Values[2];
        Duration = data.Values[3];
        InterType = data.Type;
        ObjectName = data.ObjectName;
        switch (InterType)
        {
            case InteractionType.EXPLOSIVE:
                interAction = ObjectExplosion;
                break;
            case InteractionType.BROKEN:
                interAction = ObjectBroken;
                break;
            case InteractionType.ATTENTION:
                interAction = ObjectAttention;
                break;
            case InteractionType.EQUIP:
                interAction = ObjectPickup;
                break;
        }
        Singleton<CollisionManager>.instance.InsertStaticObject(this);
        if (ObjectRenderer != null)
        {
            ObjectRenderer.enabled = true;
        }
        if (ArrowTransform != null)
        {
            ArrowTransform.gameObject.SetActive(true);
            ArrowTransform.localPosition = Vector3.up;
            ArrowTransform.DOKill();
            // DOKill stops any earlier loop left on a reused arrow; the new loop bobs it between
            // local y 1 and 1.2 every 0.3 s, endlessly.
            ArrowTransform.DOLocalMoveY(1.2f, 0.3f).SetLoops(-1, LoopType.Yoyo);
        }

        SetItemAction(id);
    }

    public void Interact()
    {
        interAction();
    }
    
    public void UseItem()
    {
        if(itemAction != null)
            itemAction();
    }

    private void ObjectExplosion()
    {
        
    }

    private void ObjectBroken()
    {
        Singleton<CollisionManager>.instance.RemoveObject(this);
        var fEffect = ObjectPool.Spawn("@ExplosionEffect", transform.position, null);
        var fEffectScale = fEffect.transform.localScale;
        fEffect.transform.localScale = fEffectScale * 0.1f;
        
        // The pickup is spawned under the stage's "Objects" child and then moved to this object's
        // world position, hopping 0.5 high in place over 0.3 s.
        var sGrenade = ObjectPool.Spawn("id4_grenade", Vector3.zero, Singleton<StageManager>.instance.CurrentStage.cachedTransform.Find("Objects")).GetComponent<InteractionObject>();
        sGrenade.transform.position = transform.position;
        sGrenade.transform.localScale = Vector3.one;
        sGrenade.DOKill();
        sGrenade.transform.DOLocalJump(sGrenade.transform.localPosition, 0.5f, 1, 0.3f);
        // Init(4) loads the id-4 data, and through SetItemAction binds ThrowGrenade as its item
        // action.
        sGrenade.Init(4);
        Destroy(gameObject);
    }
    
    private void ObjectAttention()
    {
        Singleton<CollisionManager>.instance.RemoveObject(this);
        ObjectPool.Spawn("@ExplosionEffect", transform.position, null);
        var pos = transform.position;
        Singleton<StageManager>.instance.CurrentStage.SetAttentionInfo(pos, Duration);
        // The siren effect is initialised and started at the object's position; the stage keeps
        // the attention for Duration.
        var effect = Singleton<EffectManager>.instance.playEffect(EffectManager.effectType.CarSiren, transform.position).GetComponent<SpriteAnimation>();
        effect.init();
        effect.PlayAwake();

    }

    void ObjectPickup()
    {
        Singleton<CollisionManager>.instance.RemoveObject(this);
        Singleton<CharacterManager>.instance.Player.PickItem(this);
        // The picked object stays alive but hidden, since the player now holds it; EndParabolic
        // later returns it to the pool.
        ObjectRenderer.enabled = false;
        if (ArrowTransform != null)
        {
            ArrowTransform.gameObject.SetActive(false);
        }
    }

    void ThrowGrenade()
    {
        var grenade = ObjectPool.Spawn("@GrenadeProjectile", Vector3.zero, Singleton<StageManager>.instance.CurrentStage.transform).GetComponent<Projectile>();
        var playerPos = Singleton<CharacterManager>.instance.Player.cachedTransform.position;
        var grenadePos = playerPos;
        grenadePos.y += 1.8f;
        grenade.cachedTransform.position = grenadePos;
        var action = new System.Action<Projectile>(EndParabolic);
        var targetPos = playerPos;
        // The landing point is Range along the player's facing at player height, and the throw
        // starts 1.8 above the player; e.g. Range 5 facing -1 lands 5 units to the left.
        targetPos.x += Range*Singleton<CharacterManager>.instance.Player.GetDirection();
        grenade.Init(targetPos, action);
        Singleton<CharacterManager>.instance.Player.PlayAnimation("PunchAttack1", false, 0.1f);
    }

    void EndParabolic(Projectile proj)
    {
        var fEffect = ObjectPool.Spawn("@ExplosionEffect", proj.cachedTransform.position, null);
        fEffect.transform.localScale = Vector3.one * 8;
        // Everything in a 4×4 box around the landing point except the projectile. Zombies take
        // Damage, and breakable objects are broken, which can drop further grenade pickups.
        var objectList = Singleton<CollisionManager>.instance.GetCollisionList(proj, Vector2.one * 4);
        objectList.Remove(proj);
        if (objectList != null)
        {
            for (int i = 0; i < objectList.Count; i++)
            {
                if (objectList[i] is CharacterZombie)
                {
                    (objectList[i] as Character).DecHP(Damage, 0.3f);
                }

                if (objectList[i] is InteractionObject)
                {
                    if ((objectList[i] as InteractionObject).InterType == InteractionType.BROKEN)
                    {
                        (objectList[i] as InteractionObject).Interact();
                    }
                }
            }
        }
        Singleton<CollisionManager>.instance.RemoveObject(proj);
        ObjectPool.Recycle("id4_grenade", this.gameObject);
        ObjectPool.Recycle("@GrenadeProjectile", proj.gameObject);
    }

    void SetItemAction(int id)
    {
        // Only id 4 gets an item action; other ids keep null, and UseItem then does nothing.
        switch (id)
        {
            case 4:
                itemAction = ThrowGrenade;
                break;
        }
    }

    public InteractionObject Clone()
    {
        // Copies the data fields and the bound delegates; the delegates still target this object's
        // methods, not the copy's.
        return new InteractionObject()
            {
                InterType = InterType,
                ObjectHP = ObjectHP,
                Range = Range,
                Damage = Damage,
                Duration = Duration,
                ObjectName = ObjectName,
                interAction = interAction,
                itemAction = itemAction
            };
    }
}
