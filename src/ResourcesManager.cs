/*
 * Loads and holds shared Unity assets. Init creates object pools for prefabs under
 * Resources/Prefabs and then fills IndicatorDic from the indicator sprites. Reset fills the
 * character and effect animation lists and the preview prefab list. GetAnimation looks up an
 * animation's frames by the name they were stored under. The pool keys given to CreatePool are the
 * same strings other managers pass to ObjectPool, such as "@DestroyedShelter", which
 * StageManager.startGame clears, so renaming a key means renaming it at every use.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ResourcesManager : Singleton<ResourcesManager>
{
    /// <summary>
    /// Ordered list of named frame sets. Lookups scan it front to back, so if a name repeats, the
    /// last entry with that name is returned.
    /// </summary>
    public List<SpriteDictionary> _animationCache = new List<SpriteDictionary>();
    /// <summary>
    /// Holds Preview1 to Preview20 in order, so index k holds Preview(k+1). It is empty until Reset
    /// runs.
    /// </summary>
    public List<GameObject> previewCache = new List<GameObject>();
    /// <summary>
    /// Maps each indicator type to its sprite. It is empty until Init runs SpriteLoad, and it keeps
    /// one sprite per type.
    /// </summary>
    public Dictionary<DangerIndicator.IndicatorType, Sprite> IndicatorDic = new Dictionary<DangerIndicator.IndicatorType, Sprite>();
    public ResourcesManager()
    {
    }

    /// <summary>
    /// Named set of animation frames. It is Serializable so that list entries can be stored with
    /// the component.
    /// </summary>
    [Serializable]
    public struct SpriteDictionary
    {
        public string name;
        public Sprite[] sprites;
        public SpriteDictionary(string name, Sprite[] sprites)
        {
            this.name = name;
            this.sprites = sprites;
        }
    }

    /// <summary>
    /// Each pool gets a prefab loaded by path, a starting count from 1 to 100, and a key string.
    /// The key, not the path, is what Spawn, Recycle and Clear callers use.
    /// </summary>
    public void Init()
    {
        //ObjectPool init
        ObjectPool.CreatePool(Resources.Load<GameObject>("Prefabs/@GoldText"), 100, "@GoldText");
        ObjectPool.CreatePool(Resources.Load<GameObject>("Prefabs/@Ping"), 100, "@Ping");
        ObjectPool.CreatePool(Resources.Load<GameObject>("Prefabs/@DamageText"), 100, "@DamageText");
        ObjectPool.CreatePool(Resources.Load<GameObject>("Prefabs/@EnemyHP"), 100, "@EnemyHP");
        ObjectPool.CreatePool(Resources.Load<GameObject>("Prefabs/@DestroyedShelter"), 10, "@DestroyedShelter");

        //effect
        ObjectPool.CreatePool(Resources.Load<GameObject>("Prefabs/Effects/@ExplosionEffect"), 10, "@ExplosionEffect");

        //UI
        ObjectPool.CreatePool(Resources.Load<GameObject>("Prefabs/@PlayerUI"), 1, "@PlayerUI");
        ObjectPool.CreatePool(Resources.Load<GameObject>("Prefabs/@CivilianUI"), 20, "@CivilianUI");
        ObjectPool.CreatePool(Resources.Load<GameObject>("Prefabs/@VehicleUI"), 1, "@VehicleUI");
        ObjectPool.CreatePool(Resources.Load<GameObject>("Prefabs/@VehicleCoolDown"), 1, "@VehicleCoolDown");
        ObjectPool.CreatePool(Resources.Load<GameObject>("Prefabs/@DangerIndicator"), 5, "@DangerIndicator");
        ObjectPool.CreatePool(Resources.Load<GameObject>("Prefabs/@RangeProjectile"), 5, "@RangeProjectile");
        ObjectPool.CreatePool(Resources.Load<GameObject>("Prefabs/@GrenadeProjectile"), 5, "@GrenadeProjectile");
        ObjectPool.CreatePool(Resources.Load<GameObject>("Prefabs/@EscapeVehicle"), 1, "@EscapeVehicle");
        ObjectPool.CreatePool(Resources.Load<GameObject>("Prefabs/@EscapeHelicopter"), 1, "@EscapeHelicopter");

        ObjectPool.CreatePool(Resources.Load<GameObject>("Prefabs/@SkillWarningArea"), 1, "@SkillWarningArea");

        // Unlike the others, this key has no @ prefix, so any code that spawns or recycles from
        // this pool must use "id4_grenade" exactly.
        ObjectPool.CreatePool(Resources.Load<GameObject>("Prefabs/Objects/id4_grenade"), 10, "id4_grenade");

        // Runs after all pools exist and touches only IndicatorDic.
        SpriteLoad();
    }

    /// <summary>
    /// Loads every sprite under Resources/Sprites/Indicator and keys it by the segment between the
    /// first and second underscore of its name, upper-cased. For example, "a_civilian_b" splits
    /// into ["a", "civilian", "b"], so "CIVILIAN" is converted with ToEnum and the sprite is stored
    /// under that type.
    /// </summary>
    void SpriteLoad()
    {
        Sprite[] sprites = Resources.LoadAll<Sprite>("Sprites/Indicator");
        for(int i = 0; i < sprites.Length; i++)
        {
            // If a name has no underscore, the split yields a one-element array and arrFileName[1]
            // throws IndexOutOfRangeException.
            string[] arrFileName = sprites[i].name.Split('_');

            string indicatorType = arrFileName[1].ToUpper();

            DangerIndicator.IndicatorType enumIndicatorType = indicatorType.ToEnum<DangerIndicator.IndicatorType>(DangerIndicator.IndicatorType.CIVILIAN);
            // Uses indexer assignment rather than Add, so two sprites mapping to the same type do
            // not throw; the one loaded later replaces the earlier one.
            IndicatorDic[enumIndicatorType] = sprites[i];
        }
    }

    /// <summary>
    /// Unity calls Reset on a MonoBehaviour in the editor when the component is added or reset, so
    /// these public lists are filled there and saved with the object. Each call appends without
    /// clearing, so a second reset adds another copy of every entry, and GetAnimation then returns
    /// the later copy.
    /// </summary>
    private void Reset()
    {
        // Each entry's name is its lookup key for GetAnimation, and its frames are every sprite in
        // the matching Resources folder. A folder with no sprites gives an empty array rather than
        // null.
        _animationCache.Add( new SpriteDictionary("Hero", Resources.LoadAll<Sprite>("Sprites/Character/Hero")));
        _animationCache.Add( new SpriteDictionary("Rescue", Resources.LoadAll<Sprite>("Sprites/Character/Rescue")));

        _animationCache.Add(new SpriteDictionary("Female 1", Resources.LoadAll<Sprite>("Sprites/Character/Female 1")));
        _animationCache.Add(new SpriteDictionary("Female 2", Resources.LoadAll<Sprite>("Sprites/Character/Female 2")));
        _animationCache.Add(new SpriteDictionary("Female 3", Resources.LoadAll<Sprite>("Sprites/Character/Female 3")));
        _animationCache.Add(new SpriteDictionary("Female 4", Resources.LoadAll<Sprite>("Sprites/Character/Female 4")));
        _animationCache.Add(new SpriteDictionary("Female 5", Resources.LoadAll<Sprite>("Sprites/Character/Female 5")));
        _animationCache.Add(new SpriteDictionary("Female 6", Resources.LoadAll<Sprite>("Sprites/Character/Female 6")));
        _animationCache.Add(new SpriteDictionary("Female 7", Resources.LoadAll<Sprite>("Sprites/Character/Female 7")));
        _animationCache.Add(new SpriteDictionary("Female 8", Resources.LoadAll<Sprite>("Sprites/Character/Female 8")));

        _animationCache.Add(new SpriteDictionary("InfectoFemale 1", Resources.LoadAll<Sprite>("Sprites/Character/InfectoFemale 1")));
        _animationCache.Add(new SpriteDictionary("InfectoFemale 2", Resources.LoadAll<Sprite>("Sprites/Character/InfectoFemale 2")));
        _animationCache.Add(new SpriteDictionary("InfectoFemale 3", Resources.LoadAll<Sprite>("Sprites/Character/InfectoFemale 3")));
        _animationCache.Add(new SpriteDictionary("InfectoFemale 4", Resources.LoadAll<Sprite>("Sprites/Character/InfectoFemale 4")));
        _animationCache.Add(new SpriteDictionary("InfectoFemale 5", Resources.LoadAll<Sprite>("Sprites/Character/InfectoFemale 5")));
        _animationCache.Add(new SpriteDictionary("InfectoFemale 6", Resources.LoadAll<Sprite>("Sprites/Character/InfectoFemale 6")));
        _animationCache.Add(new SpriteDictionary("InfectoFemale 7", Resources.LoadAll<Sprite>("Sprites/Character/InfectoFemale 7")));
        _animationCache.Add(new SpriteDictionary("InfectoFemale 8", Resources.LoadAll<Sprite>("Sprites/Character/InfectoFemale 4")));

        _animationCache.Add(new SpriteDictionary("Male 1", Resources.LoadAll<Sprite>("Sprites/Character/Male 1")));
        _animationCache.Add(new SpriteDictionary("Male 2", Resources.LoadAll<Sprite>("Sprites/Character/Male 2")));
        _animationCache.Add(new SpriteDictionary("Male 3", Resources.LoadAll<Sprite>("Sprites/Character/Male 3")));
        _animationCache.Add(new SpriteDictionary("Male 4", Resources.LoadAll<Sprite>("Sprites/Character/Male 4")));
        _animationCache.Add(new SpriteDictionary("Male 5", Resources.LoadAll<Sprite>("Sprites/Character/Male 5")));
        _animationCache.Add(new SpriteDictionary("Male 6", Resources.LoadAll<Sprite>("Sprites/Character/Male 6")));
        _animationCache.Add(new SpriteDictionary("Male 7", Resources.LoadAll<Sprite>("Sprites/Character/Male 7")));
        _animationCache.Add(new SpriteDictionary("Male 8", Resources.LoadAll<Sprite>("Sprites/Character/Male 8")));


        _animationCache.Add(new SpriteDictionary("InfectoMale 1", Resources.LoadAll<Sprite>("Sprites/Character/InfectoMale 1")));
        _animationCache.Add(new SpriteDictionary("InfectoMale 2", Resources.LoadAll<Sprite>("Sprites/Character/InfectoMale 2")));
        _animationCache.Add(new SpriteDictionary("InfectoMale 3", Resources.LoadAll<Sprite>("Sprites/Character/InfectoMale 3")));
        _animationCache.Add(new SpriteDictionary("InfectoMale 4", Resources.LoadAll<Sprite>("Sprites/Character/InfectoMale 4")));
        _animationCache.Add(new SpriteDictionary("InfectoMale 5", Resources.LoadAll<Sprite>("Sprites/Character/InfectoMale 5")));
        _animationCache.Add(new SpriteDictionary("InfectoMale 6", Resources.LoadAll<Sprite>("Sprites/Character/InfectoMale 6")));
        _animationCache.Add(new SpriteDictionary("InfectoMale 7", Resources.LoadAll<Sprite>("Sprites/Character/InfectoMale 7")));
        _animationCache.Add(new SpriteDictionary("InfectoMale 8", Resources.LoadAll<Sprite>("Sprites/Character/InfectoMale 8")));

        //status
        _animationCache.Add(new SpriteDictionary("Sturn", Resources.LoadAll<Sprite>("Sprites/Animations/SturnAnimation")));
        _animationCache.Add(new SpriteDictionary("fx_hit", Resources.LoadAll<Sprite>("Sprites/Animations/fx_hit")));

        //skill
        _animationCache.Add(new SpriteDictionary("fx_carpetbomb", Resources.LoadAll<Sprite>("Sprites/Animations/CarpetBoombing")));

        // The loop runs i from 1 to 20 inclusive, giving 20 entries. Resources.Load returns null
        // for a missing prefab, and that null is still added, so each index stays aligned with its
        // preview number.
        for (int i = 1; i <= 20; i++)
        {
            previewCache.Add(Resources.Load<GameObject>("Prefabs/Preview/Preview" + i));
        }
    }

    /// <summary>
    /// Scans the whole list without stopping at the first hit, so the last entry whose name equals
    /// the argument is returned. The comparison is ordinal and case-sensitive: "hero" finds
    /// nothing, while "Hero" finds the Hero frames. Returns null when nothing matches.
    /// </summary>
    public Sprite[] GetAnimation(string animation)
    {
        Sprite[] temp = null;
        for (int i = 0; i < _animationCache.Count; i++)
        {
            if (_animationCache[i].name.Equals(animation))
            {
                temp = _animationCache[i].sprites;
            }
        }

        return temp;
    }
}
