/*
 * Boss enemy that chases its target or the player, strikes at melee range, and every few seconds
 * stops to telegraph an area skill. AI() counts a cooldown down; when it drops below zero,
 * SkillPrepare spawns a pooled warning area that is given this boss, and sets skillWait, which
 * freezes AI until UseSkill casts the skill and clears the flag. Damage taken shows combo and
 * damage text, refreshes a pooled HP bar and calls Dead at zero HP, which pays out the stored
 * experience.
 */
using UnityEngine;

public class CharacterBoss : CharacterZombie
{
	private SkillWarningArea skillArea; // 보스 스킬 범위용
	private bool skillWait;
	/// <summary>
	/// skillCooldown is the reset value in seconds; curCooldown counts down by scaled deltaTime in
	/// AI.
	/// </summary>
	private float skillCooldown, curCooldown;
	
	public CharacterBoss()
		:base()
	{
	}
	
	// Use this for initialization
	public override void Init()
	{
		_sprite = cachedTransform.GetChild(0).GetComponent<SpriteRenderer>();
		_team = TEAM.ENEMY;
		_type = TYPE.BOSS;
		m_attackOffset = Random.Range(-180f, 180f);
		Singleton<CharacterManager>.instance.AddCharacter(this);
		targetBunker = null;
		// Difficulty 2 gives (6 + 15) * 10 = 210 experience.
		m_curExp = (Singleton<GameManager>.instance.difficulty * 3f + 15f) * 10f;
		damage = 15f + Singleton<GameManager>.instance.difficulty * 2f; // 데미지 증가

		MoveSpeed = 1.5f;
		_lastMoveMin = 1f;
		_lastMoveMax = 3f;

		characterAttr.isMale = true;
		characterAttr.variations = 7;
		SetStyle(characterAttr);
		// Difficulty 2 gives 500 + 50 * 1 = 550.
		MaxHP = 500 + 50 * (Singleton<GameManager>.instance.difficulty * 0.5f);

		base.Init();
		// Assigned after base.Init, so it holds MoveSpeed whatever base.Init left in it.
		_moveSpeed = MoveSpeed;
		
		attackRange = 2;

		skillWait = false;
		skillCooldown = 5;
		curCooldown = skillCooldown;
	}

	public override void SetStyle(CharacterAttribute attr)
	{
		base.SetStyle(attr);
		spriteAnimation.curAnimationKind = "InfectoMale " + characterAttr.variations;
		spriteAnimation.init();
	}

	protected override void AI()
	{
		// While an area skill is pending, nothing runs, including the attack and cooldown timers.
		if (skillWait)
			return;
		base.AI();

		if (!isDead() && IsSpawned)
		{
			findTarget();
			if (TargetTrans != null)
			{
				Vector2 targetPosition = (Vector2)TargetTrans.position + new Vector2(0, 0.5f/*캐릭터 배 위*/);
				Vector2 dist = targetPosition - (Vector2)cachedTransform.position;
				// The cooldown is checked before range, so a ready area skill takes priority over
				// melee and movement.
				if(curCooldown < 0)
				{
					// Integer Random.Range excludes the max, so this picks type 0 or 1.
					SkillWarningArea.WarningAreaType type = (SkillWarningArea.WarningAreaType)Random.Range(0, 2);
					SkillPrepare(type);
					curCooldown = skillCooldown;
					return;
				}
				else if (dist.sqrMagnitude < Mathf.Pow(attackRange, 2))
				{
					// With attackRange 2, the squared distance must be below 4.
					if (m_isCanAttack)
					{
						CastSkill(new SkillDemolish());
						m_isCanAttack = false;
					}
				}
				else
				{
					MoveCalcul();
				}
			}
			else
			{
				// Without a target the boss walks toward the player.
				MoveTo(Singleton<CharacterManager>.instance.Player.cachedTransform.position);
			}

			if (m_isCanAttack == false)
			{
				m_attackTimer += Time.deltaTime * GameManager.timeScale;
				if (m_attackTimer >= m_attackDly)
				{
					m_isCanAttack = true;
					m_attackTimer = 0;
				}
			}
			if (curCooldown > 0)
				curCooldown -= Time.deltaTime * GameManager.timeScale;
		}
	}

	private void SkillPrepare(SkillWarningArea.WarningAreaType type)
	{
		SetState(STATE.IDLE);
		skillWait = true;
		Vector3 pos = base.transform.position;
		switch(type)
		{
			case SkillWarningArea.WarningAreaType.Circle:
				pos.z = pos.y + 0.5f;
				skillArea = ObjectPool.Spawn("@SkillWarningArea", pos).GetComponent<SkillWarningArea>();
				skillArea.Init(10f, 6f, this, type);
				break;
			case SkillWarningArea.WarningAreaType.Rect:
				// The offset 6.5 is half of the 13 passed to Init below.
				pos.x += 6.5f * GetDirection();
				pos.z = pos.y + 0.5f;
				skillArea = ObjectPool.Spawn("@SkillWarningArea", pos).GetComponent<SkillWarningArea>();
				skillArea.Init(13f, 3f, this, type);
				break;
		}
		skillArea.PlayAreaAnimation();
	}

	public void UseSkill(Skill skill)
	{
		CastSkill(skill);
		m_isCanAttack = false;
		// Clearing skillWait lets AI resume; resetting m_isCanAttack makes the melee delay run
		// first.
		skillWait = false;
	}

	public override void DecHP(float dec, float sternTime = 0.3f)
	{
        if (GetTeam() == TEAM.ENEMY && dec != 0)
        {
            // Damage of 100 becomes 101, then a random value between 90.9 and 111.1.
            dec += dec / 100; // 적 데미지 = 유저 공격력 + (유저 공격력 / 100 * 적 데미지 증가율)
            dec = Random.Range(dec / 100 * 90, dec / 100 * 110); // 데미지 랜덤배율 90~110% 적용
            ComboText.instance.increaseCombo();
            DamageText damageText = ObjectPool.Spawn("@DamageText", Vector3.zero, Singleton<GameManager>.instance.ingameFieldTransform).GetComponent<DamageText>();
            damageText.cachedTransform.position = cachedTransform.position;
            damageText.cachedTransform.localScale = Vector3.one;
            damageText.setDamage(dec, cachedTransform);
            AudioManager.Instance.Play(AudioManager.PlayerSoundType.Attack_1);
        }

        // Damage text and combo still appear, but a dead boss takes no further HP loss.
        if (_hp <= 0f)
            return;
        _hp -= dec;

        if (this != null)
        {
            // The HP bar is spawned once and reused; its update coroutine is restarted by name on
            // each hit.
            if (m_cachedEnemyHP == null)
            {
                m_cachedEnemyHP = ObjectPool.Spawn("@EnemyHP", Vector3.zero, Singleton<GameManager>.instance.ingameFieldTransform).GetComponent<EnemyHP>();
                m_cachedEnemyHP.enemyHPFull.fillAmount = GetHP() / GetMaxHP();
                m_cachedEnemyHP.cachedTransform.localScale = Vector3.one;
                m_cachedEnemyHP.setTarget(cachedTransform);
            }
            StopCoroutine("enemyHpUpdate");
            StartCoroutine("enemyHpUpdate");
        }

        if (_hp <= 0f)
            Dead();
	}
	
	public override void Dead()
	{
		base.Dead();
		Singleton<GameManager>.instance.cachedExp += m_curExp;
		// Zeroing the experience keeps it from being added again.
		m_curExp = 0;
		minimapSprite.color = Color.gray;
		Singleton<GameManager>.instance.IncKillCount();

		if (characterAttr.isMale)
			PlayAudio(AudioManager.CivilianVoice.MaleDead_1, true, 4, false, GameManager.EffectVolume * 2, 0.5f);
		else
			PlayAudio(AudioManager.CivilianVoice.FemaleDead_1, true, 4, false, GameManager.EffectVolume * 2, 0.5f);
	}

	protected override void DeadEffect()
	{
		base.DeadEffect();
		// The boss is queued in _deadReady and the deadUpdate coroutine is restarted.
		Singleton<CharacterManager>.instance._deadReady.Add(this);
		StopCoroutine("deadUpdate");
		StartCoroutine("deadUpdate");
	}
}
