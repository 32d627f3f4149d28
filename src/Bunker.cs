/*
 * Runs one bunker in the stage. On start it registers itself, spawns a rescue character, sets its
 * HP from the Aegis stat and builds a floating HP display. A per-frame coroutine then watches
 * whether the player is inside the bunker's zone and animates the HP gauge. Civilians passed to
 * addCivilian are absorbed into the count and raise HP through the Fort stat, while changeBunkerHP
 * applies damage or healing. When the eased displayed HP nearly reaches zero, destroyBunker
 * releases the sheltered civilians as new characters, knocks back nearby zombies through
 * bombBunker and removes the bunker and its display.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
//벙커를 구성합니다.
public class Bunker : ObjectBase {
    /// <summary>
    /// m_maxHP and m_curHP start equal in Start and both grow by the Fort value for each absorbed
    /// civilian; only changeBunkerHP caps m_curHP at m_maxHP.
    /// </summary>
    private float m_maxHP;
    private float m_curHP;
    private float m_repairTimer;
    /// <summary>
    /// Number of absorbed civilians; destroyBunker respawns this many and subtracts it from the
    /// game-wide count.
    /// </summary>
    public int cachedCivilians;
    public bool isDestroyed = false;
    public TextMesh populationCountText;
    private Text m_bunkerHPText;
    private Image m_bunkerHPFull;
    public BunkerInformation bunkerInformation;
    public Transform rangeTransform;
    public SpriteRenderer m_bunkerSprite;
    public SpriteRenderer bunkerCondition;
    /// <summary>
    /// Indexed by bunkerDefcon: 0 is green at 75% or more, 1 is yellow from 50% to under 75%, and 2
    /// is red under 50%.
    /// </summary>
    private Color[] conditionColor = { Color.green, Color.yellow, Color.red  };
    private int bunkerDefcon = 0;
    public Animation warningAnim;
    /// <summary>
    /// Starts true, so if the player begins outside the zone, the first coroutine frame already
    /// runs the release branch.
    /// </summary>
    private bool m_isPlayerInRect = true;
    // Use this for initialization
    void Start () {
        Stage.instance.bunkers.Add(this);
        CharacterManager.instance.CreateCharacter(Character.TYPE.RESCUE, cachedTransform.position - new Vector3(0,0.8f,0));
        // Base HP is 1000 plus the Aegis stat, e.g. Aegis 200 gives 1200 current and max.
        this.m_curHP = this.m_maxHP = (float)Singleton<StatManager>.instance.getValue(StatManager.SkillName.Aegis)+1000;
        // The HP display is a separate object parented to the in-game field rather than to the
        // bunker; BunkerInformation follows targetBunker each frame, and destroyBunker destroys
        // it.
        GameObject bunkerInfomationObject = Object.Instantiate(Resources.Load<GameObject>("Prefabs/@BunkerInformation"), cachedTransform.position, Quaternion.identity);
        bunkerInformation = bunkerInfomationObject.GetComponent<BunkerInformation>();
        bunkerInformation.cachedTransform.SetParent(GameManager.instance.ingameFieldTransform);
        bunkerInformation.cachedTransform.localScale = Vector3.one;
        bunkerInformation.targetBunker = cachedTransform;
        m_bunkerHPText = bunkerInformation.bunkerHPText;
        m_bunkerHPFull = bunkerInformation.bunkerHPFull;
        populationCountText.text = "0";
        // Child index 1 is taken as the bunker sprite, so the prefab's child order matters.
        m_bunkerSprite = cachedTransform.GetChild(1).GetComponent<SpriteRenderer>();
        // bunkerUpdate keeps running until the displayed HP falls to 0.1 or StopAllCoroutines is
        // called.
        StartCoroutine("bunkerUpdate");
	}
    IEnumerator bunkerUpdate()
    {
        // tempHP is the displayed HP; it trails m_curHP so the gauge and text animate instead of
        // jumping.
        float tempHP = m_maxHP;
        float range = (float)Singleton<StatManager>.instance.getValue(StatManager.SkillName.Sanctuary) + 8;
        // The range indicator is scaled by range/4, e.g. Sanctuary 0 gives range 8 and scale 2.
        rangeTransform.localScale = new Vector3(range / 4, range / 4, 1);
        rangeTransform.localPosition = new Vector2(0, 0);
        while (true)
        {
            Vector2 pos = cachedTransform.position;
            // The zone is centred on the bunker, range wide and half as tall: with range 8 it
            // spans x ±4 and y ±2 around the bunker.
            Rect rect = new Rect(pos.x - range * 0.5f, pos.y - range * 0.25f, range, range * 0.5f);
            bool isPlayerInRect = rect.Contains(CharacterManager.instance.Player.cachedTransform.position);
            //만약 들어왔는지 상태를 변경시킨 경우
            if(m_isPlayerInRect != isPlayerInRect)
            {
                List<Character> characters = CharacterManager.instance.GetCharacter(Character.TYPE.CIVILIAN);
                for(int i = 0; i < characters.Count; i++){
                    CharacterCivilian tempChara = (CharacterCivilian)characters[i];
                    
                    if (isPlayerInRect)
                    {
                        // On entry, civilians that follow the player or are already in any bunker
                        // are claimed by this bunker and set to INBUNKER.
                        if(tempChara._stance == CharacterCivilian.STANCE.FOLLOW || tempChara._stance == CharacterCivilian.STANCE.INBUNKER)
                        {
                            tempChara.targetBunker = this;
                            tempChara._stance = CharacterCivilian.STANCE.INBUNKER;
                        }
                    }

                    else
                    {
                        //플레이어를 따라다니거나 본진에 예약되어있지 않으면서, 
                        if (tempChara._stance != CharacterCivilian.STANCE.INBUNKER && tempChara.targetBunker == this)
                        {
                            // On exit, only civilians bound to this bunker but not in the INBUNKER
                            // stance go back to following the player.
                            tempChara.targetBunker = null;
                            tempChara._stance = CharacterCivilian.STANCE.FOLLOW;
                        }
                    }
                }
                m_isPlayerInRect = isPlayerInRect;
            }


            // Exponential easing toward m_curHP at rate 6 per second, so large hits drain the
            // gauge over several frames.
            tempHP = Mathf.Lerp(tempHP, m_curHP, Time.deltaTime * 6);

            float hpGauge = tempHP / m_maxHP;
            m_bunkerHPFull.fillAmount = hpGauge;

            // Each branch rewrites the colour only when the band changes, e.g. a gauge of 0.6
            // selects yellow once and keeps it until the gauge crosses 0.5 or 0.75.
            if (hpGauge < 0.5f && bunkerDefcon != 2)
            {
                bunkerDefcon = 2;
                bunkerCondition.color = conditionColor[bunkerDefcon];
            }
            else if (hpGauge >= 0.5f && hpGauge < 0.75f && bunkerDefcon != 1)
            {
                bunkerDefcon = 1;
                bunkerCondition.color = conditionColor[bunkerDefcon];
            }
            else if (hpGauge >= 0.75f && bunkerDefcon != 0)
            {
                bunkerDefcon = 0;
                bunkerCondition.color = conditionColor[bunkerDefcon];
            }
             
            // Shows the rounded displayed HP over the maximum, e.g. 845/1200.
            m_bunkerHPText.text = tempHP.ToString("f0") + "/" + this.m_maxHP;

            // Destruction is driven by the eased value, so it lags behind m_curHP reaching zero;
            // break ends the coroutine after destroyBunker.
            if (tempHP <= 0.1f) {
                destroyBunker();
                break;
            }
            yield return null;
        }
    }
    public void addCivilian(Character character)
    {
        // Civilians arriving after destruction are ignored and stay in CharacterManager.
        if (isDestroyed)
            return;
        AudioManager.Instance.Play(AudioManager.BackgroundEffectSoundType.BunkerCount);
        CharacterManager.instance.RemoveCharacter(character);
        GameManager.instance.inBunkerCitizensCount++;
        cachedCivilians++;
        populationCountText.text = cachedCivilians.ToString();
        // Fort raises max and current HP by the same amount, e.g. Fort 50 turns 500/1000 into
        // 550/1050.
        m_maxHP += (float)Singleton<StatManager>.instance.getValue(StatManager.SkillName.Fort);
        m_curHP += (float)Singleton<StatManager>.instance.getValue(StatManager.SkillName.Fort);
        if ((float)Singleton<StatManager>.instance.getValue(StatManager.SkillName.Thanks) != 0)
        {
            // The Thanks value is truncated to an integer and multiplied by 10, so Thanks 3 pays
            // 30 gold and shows a floating text at the bunker.
            int gold =  (int)(float)Singleton<StatManager>.instance.getValue(StatManager.SkillName.Thanks);

            gold = gold * 10;

            GameManager.instance.GetGold(gold);

            AudioManager.Instance.Play(AudioManager.BackgroundEffectSoundType.GetCoin);

            GameObject goldTextObj = ObjectPool.Spawn("@GoldText", cachedTransform.position, GameManager.instance.ingameFieldTransform);
            GoldText goldText = goldTextObj.GetComponent<GoldText>();

            goldText.cachedTransform.localScale = Vector3.one;
            goldText.setGoldText(gold, cachedTransform.position);
        }
    }
    /// <summary>
    /// Negative hp is damage and positive hp is healing.
    /// </summary>
    public void changeBunkerHP(float hp, Character character = null)
    {
        if(hp < 0)
        {
            //공격 이펙트

            float dist = Vector2.Distance(cachedTransform.position, CharacterManager.instance.Player.cachedTransform.position);

            // The warning plays only when the player is more than 15 units away, and then only if
            // the shared warning timer is at or below zero or this bunker was at full HP before
            // the hit; playing it sets the timer to 5.
            if(dist > 15f)
            {
                if(GameManager.instance.warningTimer <=0 || m_curHP == m_maxHP)
                {
                    warningAnim.Play();
                    GameManager.instance.warningTimer = 5;
                }
               
            }

            Vector2 effectPos = cachedTransform.position;

            effectPos.x += Random.Range(-1, 1);
            effectPos.y += Random.Range(-0.2f, 0.2f);
            ObjectPool.Spawn("@ShelterHitEffect", effectPos);


        }



        // Healing is capped at m_maxHP, but damage has no lower bound, so m_curHP can go negative
        // and the eased tempHP then reaches the 0.1 threshold; e.g. 950/1000 healed by 100 becomes
        // 1000.
        m_curHP = Mathf.Min(m_curHP + hp, m_maxHP);

        if (hp < 0)
        {
            cachedAnimation.Play();
            AudioManager.Instance.Play(AudioManager.BackgroundEffectSoundType.BunkerHit_1, true, 2);

        }
        
    }
    public bool isFullHP()
    {
        // True only when current HP exactly equals max, which changeBunkerHP's clamp produces
        // after enough healing.
        return m_curHP / m_maxHP == 1 ? true : false;
    }
    /// <summary>
    /// Order matters here. Setting isDestroyed first makes addCivilian ignore new arrivals, and
    /// StopAllCoroutines halts bunkerUpdate. cachedCivilians is read for the count and the respawn
    /// loop before it is zeroed.
    /// </summary>
    public void destroyBunker()
    {
        AudioManager.Instance.Play(AudioManager.BackgroundEffectSoundType.DestroyBunker);
        Stage.instance.bunkers.Remove(this);
        isDestroyed = true;
        
        StopAllCoroutines();
        GameManager.instance.inBunkerCitizensCount -= cachedCivilians;
        for (int i = 0; i < cachedCivilians; i++)
        {
            // Each sheltered civilian reappears as a new CIVILIAN character at the bunker's
            // position.
            CharacterManager.instance.CreateCharacter(Character.TYPE.CIVILIAN, cachedTransform.position );
        }
        float burstDamage = (float)Singleton<StatManager>.instance.getValue(StatManager.SkillName.BunkerBurst);

        // Stun time is 10 percent of burst damage; the knockback range is 6 plus 0.2 per level of
        // BunkerBurst.
        bombBunker(burstDamage, burstDamage * 0.1f, Singleton<StatManager>.instance.getSkillLevel((int)StatManager.SkillName.BunkerBurst) * 0.2f + 6, true);
        
        cachedCivilians = 0;
        ObjectPool.Spawn("@DestroyedShelter", cachedTransform.position + new Vector3(0, 0.18f, 0));
        ObjectPool.Spawn("@BunkerDestroyEffect", cachedTransform.position);
        Destroy(bunkerInformation.cachedGameObject);
        Destroy(gameObject);
        //기존의 오브젝트를 파괴하고, 그 해당 위치에 파괴된 피처로 변경함.
    }
    /// <summary>
    /// Pushes and damages every NORMAL_ZOMBIE that GetCharacterInRect returns for a point one unit
    /// above the bunker, with width range and height 0.7 × range; isDestroy suppresses the bomb
    /// effect because destroyBunker spawns its own effects.
    /// </summary>
    public void bombBunker(float damage, float stunTime, float range, bool isDestroy = false)
    {

       
        List<Character> list = CharacterManager.instance.GetCharacterInRect(Character.TYPE.NORMAL_ZOMBIE, cachedTransform.position + new Vector3(0, 1, 0), range, range * 0.7f);

        for (int i = 0; i < list.Count; i++)
        {
            // Velocity points from the bunker to each zombie at a fixed speed of 15, whatever the
            // distance.
            list[i].SetVelocity(((Vector2)(list[i].cachedTransform.position - cachedTransform.position)).normalized * 15f);


            list[i].DecHP(damage, stunTime);
        }
        if (!isDestroy)
        {
            ObjectPool.Spawn("@BunkerBombEffect", cachedTransform.position + new Vector3(0,1.2f,0));

        }

    }
}
