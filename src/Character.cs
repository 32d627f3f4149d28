/*
 * Abstract base for 2D top-down characters that walk, get pushed, take damage, attack and die
 * through a coroutine-driven state machine. NextState starts the coroutine whose name equals the
 * current STATE value, and each state coroutine loops until _state changes, then calls NextState
 * again to hand over. Update applies an external push (_veclocity) separately from the walking
 * done by the MOVE coroutine, and LateUpdate derives depth from height. DecHP lowers HP, forces
 * STUN, drives the enemy HP bar and calls Dead at zero, which leads into the DEAD coroutine.
 * Subclasses supply AI, called from IDLE and MOVE, and share a static event table for broadcasts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CharacterAttribute = Character.CharacterAttribute;

/// <summary>
/// パラメータはメートルにて計算する。
/// 外部公開インターフェースを仕様して切り替え可能にする。
/// 実装解除からの遷移でオーバーライド可能にする。
/// 引き継ぐものは引数かmemberで。
/// </summary>
public abstract class Character : ObjectBase, IQuadTreeObject
{
    /// <summary>
    /// Init copies MoveSpeed into _moveSpeed, which MOVE uses as units per second, and copies MaxHP
    /// into _hp.
    /// </summary>
    public float MoveSpeed;
	public float MaxHP;
	/// <summary>
	/// Each value name must match a coroutine method name exactly, because NextState starts the
	/// coroutine by _state.ToString().
	/// </summary>
	public Character.STATE _state = Character.STATE.IDLE;

	protected Character.TEAM _team = Character.TEAM.NONE;
    protected Character.TYPE _type = Character.TYPE.NONE;
    public Character.CharacterAttribute characterAttr;
    public Character targetCharacter;
    public Transform TargetTrans;

	protected int _variationsPool = 8;

	protected float _hp;
	/// <summary>
	/// 1 for facing right and -1 for facing left; MOVE and DEAD set it from the sprite flip.
	/// </summary>
	protected int _direction = 1;
	protected bool m_isInvincible;

	[HideInInspector]
	public Vector2 lastMoveDirection = Vector2.zero;
	/// <summary>
	/// Detour points found by MOVE when a wall blocks the path; the head is walked to before
	/// _destPosition.
	/// </summary>
	protected Queue<Vector2> _wayPoint = new Queue<Vector2> ();
	protected Vector2 _destPosition;
	/// <summary>
	/// Set once a non-player character hits a wall; while it is set, MOVE keeps the previous dist
	/// and slides along the free axis instead of re-aiming at the target.
	/// </summary>
	protected bool holdDrirection;

	protected float _moveSpeed;
	protected float _veclocityYLimit;
	protected bool _isIgnoreColision = false;
	/// <summary>
	/// Kept between frames so that the held direction can be reused while holdDrirection is set.
	/// </summary>
	protected Vector2 dist;

	/// <summary>
	/// x and y are a planar push that Update decays each frame; z is a vertical hop added to the
	/// screen y.
	/// </summary>
	protected Vector3 _veclocity = Vector3.zero;
	[HideInInspector]
	public float fixedDamage;

	private Skill _castSkill = null;
	public int beatCount = 1;
	protected float _stunDuration;

	public class CharacterAttribute
	{
		public bool isMale;
		public int variations;
	}

	public enum EVENT {
		NONE,
		COUGH,
		ASSAULT,
		COUNT
	}

	protected delegate void BroadcastListener(params object[] args);
	/// <summary>
	/// Static, so one table is shared by every character of every subclass; each entry is a
	/// multicast delegate.
	/// </summary>
	protected static Dictionary<Character.EVENT, BroadcastListener> _broadcastListener = new Dictionary<Character.EVENT, Character.BroadcastListener> ();

	public enum TEAM {
		NONE,
		ALLY,
		ENEMY,
        RESCUETEAM, ALL
    }

    public enum TYPE {
        NONE,
        PLAYER,
        CIVILIAN,
        NORMAL_ZOMBIE,
        RESCUE,
        GIANT_ZOMBIE,
        RANGE_ZOMBIE,
        BOSS,
        FAST_ZOMBIE
    }

    public enum STATE
	{
		IDLE = 0,
		MOVE,
		ATTACKREADY,
		ATTACK,
		STUN,
		DEAD
	}

	public SpriteAnimation spriteAnimation;
    public UnityEngine.Animation cameraAnimation;
    public int increaseGold = 0;
    private AudioObject audioObject;

	public bool IsInvincible { get { return m_isInvincible; } set { m_isInvincible = value; } }

	protected EnemyHP m_cachedEnemyHP;
	private GameObject m_stunEffect;

    public float ZOffset = 0f;

	/// <summary>
	/// Child index 1 must carry the SpriteAnimation, and the main camera's parent must have an
	/// Animation component. Init runs before the audio object exists.
	/// </summary>
	protected virtual void Awake()
	{
        beatCount = 1;
		characterAttr = new CharacterAttribute();
        cameraAnimation = Camera.main.transform.parent.GetComponent<UnityEngine.Animation>();
        spriteAnimation = cachedTransform.GetChild(1).GetComponent<SpriteAnimation>();

		Init();
        audioObject = AudioObject.Create();
        audioObject.transform.SetParent(cachedTransform);
    }

	/// <summary>
	/// Resets the character so a pooled object can be reused. StopAllCoroutines runs before
	/// NextState so that an old state coroutine does not keep running beside the new IDLE one.
	/// </summary>
	public virtual void Init()
	{
        if(spriteAnimation != null)
        {
            spriteAnimation.init();
            var spriteColor = spriteAnimation.GetColor();
            spriteColor.a = 1f;
            spriteAnimation.SetColor(spriteColor);
            spriteAnimation.forceStopAnimation(false);
        }

        if(Stage.instance != null)
        {
            // Gold grows with stage difficulty and the cast truncates it, e.g. difficulty 1.5
            // gives 20 + 45 = 65.
            increaseGold = 20 + (int)(Stage.instance.stageData.difficulty * 30f);
        }

        _moveSpeed = MoveSpeed;
		_hp = MaxHP;
		_veclocity = Vector2.zero;
		_veclocityYLimit = 0f;
		_state = STATE.IDLE;
		_wayPoint.Clear ();
		StopAllCoroutines ();
		NextState ();
	}

	public void setPing()
	{
		ObjectPool.Spawn("@Ping", Vector3.zero, cachedTransform);
	}
		
	/// <summary>
	/// Moves the character by the push velocity only; walking is done separately in MOVE. The
	/// planar part is cancelled when a wall lies within its length plus 0.1.
	/// </summary>
	protected virtual void Update()
	{
		if (GameManager.isPause) return;
		
		var curPosition = (Vector2)cachedTransform.position;

		Vector2 velocity = Vector2.zero;

		velocity.x = _veclocity.x * Time.deltaTime * GameManager.timeScale;
		velocity.y = _veclocity.y * Time.deltaTime * GameManager.timeScale;

		if (Physics2D.Raycast (cachedTransform.position, velocity.normalized, velocity.magnitude + 0.1f,  1 << LayerMask.NameToLayer("Wall"))) {
			velocity.x = 0;
			velocity.y = 0;
		}

		// Added after the wall check, so a hop is never cancelled by walls.
		velocity.y += _veclocity.z * Time.deltaTime * GameManager.timeScale;

		curPosition += velocity;

		cachedTransform.position = curPosition;

		// Each frame removes 2·dt of the planar push, a roughly exponential fade: at 60 fps a push
		// of 6 becomes 5.8 on the next frame.
		_veclocity.x -= _veclocity.x * Time.deltaTime * GameManager.timeScale*2f;
		_veclocity.y -= _veclocity.y * Time.deltaTime * GameManager.timeScale*2f;

		// z falls at 8 per second until it reaches the limit, and then the hop ends and both
		// values reset to zero.
		if (_veclocity.z > _veclocityYLimit) {
			_veclocity.z -= 8f * Time.deltaTime * GameManager.timeScale;
		} else {
			_veclocity.z = 0f;
			_veclocityYLimit = 0f;
		}
	}

    /// <summary>
    /// Copies y into z, offset by ZOffset, so characters lower on screen get a smaller z.
    /// </summary>
    protected virtual void LateUpdate()
    {
        Vector3 temp = cachedTransform.position;
        temp.z = temp.y + ZOffset;
        cachedTransform.position = temp;
    }

	public Character.TYPE GetCharacterType()
	{
		return _type;
	}

	public Character.TEAM GetTeam()
	{
		return _team;
	}

	public void SetDestPosition(Vector2 destPosition)
	{
		_destPosition = destPosition;
	}

	//! @param destPosition 目的地
	public void MoveTo(Vector2 destPosition)
	{
		SetDestPosition (destPosition);
		SetState (STATE.MOVE);
	}

	//! @param relative 移動ベクトル
	public void MoveBy(Vector2 relative)
	{
	    // When the wall check applies and a wall lies along the whole relative vector, the
	    // character goes idle instead of starting a move.
	    if(!_isIgnoreColision 
		    && Physics2D.Raycast((Vector2)cachedTransform.position, relative, Mathf.Sqrt(relative.sqrMagnitude), 1 << LayerMask.NameToLayer("Wall")))
	    {
		    SetState(STATE.IDLE);
		    return;
	    }
	    MoveTo((Vector2)cachedTransform.position + relative);
	}

	//! @param veclocity 移動ベクトル
	//! @attention 外力を加えるようなもの。
	public void SetVelocity(Vector3 veclocity)
	{
		// The limit is the negated size of z, so the hop ends with as much downward as upward
		// travel: z = 4 gives a limit of -4, reached after one second at 8 per second.
		_veclocity = veclocity;
		_veclocityYLimit = -Mathf.Abs (_veclocity.z);
	}

	//! @attention 物理挙動を再現するのに必要なだけ。
	public Vector2 GetVelocity()
	{
		// Only x and y are returned; the hop component is dropped by the conversion.
		return _veclocity;
	}

	public int GetDirection()
	{
		return _direction;
	}

	/// <summary>
	/// Only changes _state; the running state coroutine notices the change and calls NextState.
	/// STUN and DEAD cannot be left through here, and ATTACKREADY can only go to ATTACK, so STUN
	/// and Dead write _state directly.
	/// </summary>
	public void SetState(STATE state)
	{

        if (_state == STATE.STUN || _state == STATE.DEAD || (_state == STATE.ATTACKREADY && state != STATE.ATTACK))
        {
            return;
        }
		_state = state;
	}

	public STATE GetState()
	{
		return _state;
	}

	/// <summary>
	/// If SetState refuses the change, the skill stays stored but no ATTACK coroutine runs.
	/// </summary>
	public void CastSkill(Skill skill)
	{
		_castSkill = skill;
		SetState (STATE.ATTACK);
	}

	public virtual void OnRemove()
    {
        if(m_stunEffect != null)
        {
            ObjectPool.Recycle(m_stunEffect.name, m_stunEffect);
            m_stunEffect = null;
        }
    }

	/// <summary>
	/// Any damage to enemies shows a combo count, a damage number and a sound. Their damage is
	/// raised by 1% and then randomised to between 90% and 110%, e.g. 100 becomes 101 and then a
	/// value from 90.9 to 111.1. Their stun time is scaled by the Stun stat.
	/// </summary>
	public virtual void DecHP(float dec, float sternTime = 0.3f)
	{
		if (m_isInvincible) return;

        if(GetTeam() == TEAM.ENEMY)
        {
            if(dec != 0f)
            {
                dec += (dec / 100f);
                dec = Random.Range((dec / 100f)*90f,(dec / 100f) * 110f);
                ComboText.instance.increaseCombo();
                DamageText damageText = ObjectPool.Spawn("@DamageText", Vector3.zero, GameManager.instance.ingameFieldTransform).GetComponent<DamageText>();
                damageText.cachedTransform.position = cachedTransform.position;
                damageText.cachedTransform.localScale = Vector3.one;
                damageText.setDamage(dec, cachedTransform);
                AudioManager.Instance.Play(AudioManager.PlayerSoundType.Attack_1, true, 12, false, false, 1f, 1f, false);
            }
           

            sternTime *= (float)StatManager.instance.getValue(StatManager.SkillName.Stun);
        }
        if (_hp <= 0f)
		{
			return;
		}

        _hp -= dec;
		// Overwrites the previous stun rather than adding to it. A running STUN coroutine reads
		// this field, so a hit during a stun restarts the countdown.
		_stunDuration = sternTime;
		SetState (STATE.STUN);

		//HPバーの処理
		if (this is CharacterZombie) {
			if (m_cachedEnemyHP == null) {
				m_cachedEnemyHP = ObjectPool.Spawn ("@EnemyHP", Vector3.zero, GameManager.instance.ingameFieldTransform).GetComponent<EnemyHP> ();
				m_cachedEnemyHP.enemyHPFull.fillAmount = GetHP () / GetMaxHP ();
				m_cachedEnemyHP.cachedTransform.localScale = Vector3.one;
				m_cachedEnemyHP.setTarget(cachedTransform);
			}

			StopCoroutine ("enemyHpUpdate");
			StartCoroutine ("enemyHpUpdate");
		}

		if (_hp <= 0f) {
			Dead ();
		}
	}

	/// <summary>
	/// The fill moves toward the HP ratio by a factor of 6·dt per frame. After 7 seconds of scaled
	/// time the bar fades out over one second and is returned to the pool.
	/// </summary>
	IEnumerator enemyHpUpdate()
	{
		m_cachedEnemyHP.cachedCanvasGroup.alpha = 1f;
		float timer = 0f;
		bool alphaOn = false;
		float alpha = 1f;
		while (true) {
			timer += Time.deltaTime * GameManager.timeScale;
			if (m_cachedEnemyHP == null) yield break;
			m_cachedEnemyHP.enemyHPFull.fillAmount = Mathf.Lerp (m_cachedEnemyHP.enemyHPFull.fillAmount, GetHP () / GetMaxHP (), Time.deltaTime * 6f);

			if (timer >= 7f && !alphaOn)
				alphaOn = true;

			if (alphaOn) {
				alpha -= Time.deltaTime * GameManager.timeScale;
				m_cachedEnemyHP.cachedCanvasGroup.alpha = alpha;

				if (alpha <= 0f) {
					ObjectPool.Recycle ("@EnemyHP", m_cachedEnemyHP.cachedGameObject);
					m_cachedEnemyHP = null;
					yield break;
				}
			}
			yield return null;
		}
	}

	public float GetHP()
	{
		return _hp;
	}

	public float GetMaxHP()
	{
		return MaxHP;
	}

	//プレイヤーと市民以外は、Deadを継承して使う
	public virtual void Dead()
	{
        CollisionManager.instance.RemoveObject(this);

        if (GetTeam() == TEAM.ENEMY)
        {
            int gold = increaseGold + (int)(float)StatManager.instance.getValue(StatManager.SkillName.MyMoney);
            gold *= 10;
            GameManager.instance.GetGold(gold);
            AudioManager.Instance.Play(AudioManager.BackgroundEffectSoundType.GetCoin, false, 0, false, false, 1f, 1f, false);
            GoldText goldText = ObjectPool.Spawn("@GoldText", cachedTransform.position, GameManager.instance.ingameFieldTransform).GetComponent<GoldText>();
            goldText.cachedTransform.localScale = Vector3.one;
            goldText.setGoldText(gold, cachedTransform.position);
        }
		_hp = 0;
		_state = STATE.DEAD;
	}

	public bool isDead()
	{
		return _hp <= 0f;
	}

	/// <summary>
	/// Unity cannot start coroutines on an inactive object, so nothing starts while the object is
	/// inactive.
	/// </summary>
	protected void NextState()
	{
		if (cachedGameObject.activeInHierarchy && cachedGameObject.activeSelf) {
			StartCoroutine (_state.ToString ());
		}
	}
		
	protected virtual void AI()
	{
	}

	public void SetLastDirection(Vector2 direction)
	{
		lastMoveDirection = direction;
	}

	protected virtual void DeadEffect()
    {
        spriteAnimation.forceStopAnimation(true);
        if (m_stunEffect != null)
        {
            ObjectPool.Recycle(m_stunEffect.name, m_stunEffect);
            m_stunEffect = null;
        }
    }

	public virtual void SetStyle(CharacterAttribute attr)
	{
		characterAttr = attr;
	}

	private string _playingAnimation = string.Empty;

	/// <summary>
	/// A request for the animation already playing is ignored, so state loops can call this every
	/// tick without restarting the clip.
	/// </summary>
	public void PlayAnimation(string anim, bool loop = false, float duration = 0.1f)
	{
		if (!_playingAnimation.Equals(anim))
		{
			spriteAnimation.playAnimation(anim, duration, loop);
			_playingAnimation = anim;
		}
	}

	/// <summary>
	/// A second listener for the same event is combined into the existing multicast delegate.
	/// </summary>
	protected static void AddBroadcastListener(EVENT evt, BroadcastListener listener)
	{
		if (!_broadcastListener.ContainsKey (evt)) {
			_broadcastListener [evt] = listener;
		} else {
			_broadcastListener [evt] += listener;
		}
	}

	/// <summary>
	/// Removing the last listener leaves the key in place with a null value.
	/// </summary>
	protected static void RemoveBroadcastListener(EVENT evt, BroadcastListener listener) 
	{
		if (_broadcastListener.ContainsKey (evt)) {
			_broadcastListener [evt] -= listener;
		}
	}

	public static void BroadcastEvent(EVENT evt, params System.Object[] args)
	{
		// An event no listener was ever added for, or whose listeners were all removed, finds null
		// and is skipped.
		BroadcastListener listener;
		_broadcastListener.TryGetValue (evt, out listener);

		if (listener != null) {
			listener (args);
		}
	}

    private void OnDisable()
    {
    }

    #region state

    /// <summary>
    /// Runs AI every 0.02 seconds while not paused. AI may change the state, so Idle plays only if
    /// the state is still IDLE afterwards.
    /// </summary>
    protected virtual IEnumerator IDLE() {
		yield return null;
		while (_state == STATE.IDLE) {
			if (!GameManager.isPause) {				
				AI ();
				if (_state == STATE.IDLE) {
					PlayAnimation ("Idle", true);
				}
			}
			yield return new WaitForSeconds (0.02f);
		}	
		NextState ();
	}

	/// <summary>
	/// Runs once per frame while the state is MOVE and starts each walk with no detours.
	/// </summary>
	protected virtual IEnumerator MOVE ()
	{
		yield return null;

		PlayAnimation ("Walk", loop: true);

		_wayPoint.Clear ();

		while (_state == STATE.MOVE) {
			AI();

			Vector2 destPosition;
			if (_wayPoint.Count > 0) {
				destPosition = _wayPoint.Peek ();
			} else {
				destPosition = _destPosition;
			}
				
			if (!GameManager.isPause) {
				Vector2 position = (Vector2)cachedTransform.position;				

				// Cougher and giant subclasses walk at half speed.
				float speed = _moveSpeed * Time.deltaTime * GameManager.timeScale;

				if (this is CharacterCougher || this is CharacterGiant) {
					speed *= 0.5f;
				}

				if (_isIgnoreColision || !holdDrirection) {
					dist = destPosition - position;
				}
					
				// A dist.x of exactly zero leaves the facing unchanged.
				var scale = spriteAnimation.transform.localScale;
				if (dist.x < 0)
				{
					scale.x = -Mathf.Abs (scale.x);
					spriteAnimation.transform.localScale = scale;
					_direction = -1;
				}
				else if (dist.x > 0)
				{
					scale.x = Mathf.Abs (scale.x);
					spriteAnimation.transform.localScale = scale;
					_direction = 1;
				}
					
				Vector2 step = dist.normalized * speed;


				Vector2 nextPos = destPosition;

				//現在の進行方向に障害物があるか？
				if (!_isIgnoreColision) {
					// A blocked step is handled in one of three ways: the player slides, a
					// character holding its direction slides at full speed, and any other
					// character searches for a detour.
					RaycastHit2D hit = Physics2D.Raycast (position, step.normalized ,step.magnitude,  1 << LayerMask.NameToLayer ("Wall"));
					if (hit) {

						bool horizontalCheck = Physics2D.Raycast (position, new Vector3 (step.x, 0f, 0f).normalized, Mathf.Abs (step.x), 1<<LayerMask.NameToLayer("Wall"));
						bool verticalCheck = Physics2D.Raycast (position, new Vector3 (0f, step.y, 0f).normalized, Mathf.Abs (step.y), 1<<LayerMask.NameToLayer("Wall"));
						bool xor = horizontalCheck ^ verticalCheck;

						// The axis whose own ray hits is zeroed. When both axis rays hit, or
						// neither does, xor is false and both axes are zeroed, so the player stays
						// still this frame.
						if (this as CharacterPlayer != null) {
							if (horizontalCheck || !xor) {
								step.x = 0f;
								nextPos.x = position.x;
							}
							if (verticalCheck || !xor) {
								step.y = 0f;
								nextPos.y = position.y;
							}
						} else if (holdDrirection) {
							// The blocked axis is dropped and the free axis is given the full
							// speed in its current sign.
							if (horizontalCheck || !xor) {
								step.x = 0f;
								step.y = step.y >= 0f ? speed : -speed;
							}
							if (verticalCheck || !xor) {
								step.x = step.x >= 0f ? speed : -speed;
								step.y = 0f;
							}
						} else {
							// Probes up to 100 perpendicular offsets, each at least 0.2 apart, on
							// both sides of the blocked axis. It keeps the first offset where the
							// blocked-axis ray is clear, but only if the straight line to that
							// point is also clear. For a step of (0.05, 0.01) blocked
							// horizontally, the offset is max(0.2, 0.196) = 0.2, so points up to
							// 20 units above and below are tried.
							holdDrirection = horizontalCheck || verticalCheck;

							List<Vector2> result = new List<Vector2> ();
							if (horizontalCheck || !xor) {
								float offset = Mathf.Max (0.2f, Mathf.Abs (step.normalized.y));
								for (int i = 1; i <= 100; i++) {
									if (!Physics2D.Raycast (position + new Vector2(0f, offset * i), new Vector2 (step.x, 0f).normalized, Mathf.Abs (step.x), 1 << LayerMask.NameToLayer ("Wall"))) {
										if (!Physics2D.Raycast (position, new Vector2 (0f, offset * i).normalized, offset * i, 1 << LayerMask.NameToLayer ("Wall"))) {
											result.Add (position + new Vector2 (0f, offset * i));
										}
										break;
									}
								}
								for (int i = 1; i <= 100; i++)
								{
									if (!Physics2D.Raycast (position + new Vector2(0f, -offset * i), new Vector2(step.x, 0f).normalized, Mathf.Abs (step.x), 1 << LayerMask.NameToLayer ("Wall"))) {
										if (!Physics2D.Raycast (position, new Vector2(0f, -offset * i).normalized, offset * i, 1 << LayerMask.NameToLayer ("Wall"))) {
											result.Add (position + new Vector2 (0f, -offset * i));
										}
										break;
									}
								}
							}

							if (verticalCheck || !xor) {
								float offset = Mathf.Max (0.2f, Mathf.Abs (step.normalized.x));
								for (int i = 1; i <= 100; i++) {
									if (!Physics2D.Raycast (position + new Vector2 (offset * i, 0f), new Vector2 (0f, step.y).normalized, Mathf.Abs (step.y), 1<<LayerMask.NameToLayer("Wall"))) {
										if (!Physics2D.Raycast (position, new Vector2 (offset * i, 0f).normalized, offset * i, 1<<LayerMask.NameToLayer("Wall"))) {
											result.Add (position + new Vector2 (offset * i, 0f));
										}
										break;
									}
								}
								for (int i = 1; i <= 100; i++) {
									if (!Physics2D.Raycast (position + new Vector2 (-offset * i, 0f), new Vector2 (0f, step.y).normalized, Mathf.Abs (step.y), 1<<LayerMask.NameToLayer("Wall"))) {
										if (!Physics2D.Raycast (position, new Vector2 (-offset * i, 0f).normalized, offset * i, 1<<LayerMask.NameToLayer("Wall"))) {
											result.Add (position + new Vector2 (-offset * i, 0f));
										}
										break;
									}
								}
							}

							// Picks the candidate closest to the destination and walks to it from
							// the next frame on.
							if (result.Count > 0) {
								_wayPoint.Clear ();
								var min = result [0];
								for (int i = 1; i < result.Count; i++)
									if ((destPosition - result [i]).sqrMagnitude < (destPosition - min).sqrMagnitude)
										min = result [i];

								_wayPoint.Enqueue (min);
								holdDrirection = false;
								yield return null;
								continue;
							} else {
								//進める所が無いのでここで行き止まり
								_wayPoint.Clear ();
								// No detour was found, so the destination is collapsed onto the
								// current position and the walk ends at the next arrival check.
								_destPosition = position;
								holdDrirection = false;
								yield return null;
								continue;
							}
						}
					} else {
						holdDrirection = false;
						nextPos = destPosition;
					}
				}

				//歩行終了判定
				float distance = Vector2.Distance (destPosition, position);
				// Arrival is within 0.1 units, and the position snaps onto the target. After a
				// waypoint, continue skips the yield and aims at the next target in the same
				// frame.
				if (distance < 0.1f) {
					position = destPosition;
					cachedTransform.position = position;

					if (_wayPoint.Count > 0) {
						_wayPoint.Dequeue ();
						continue;
					} else {
						SetState (STATE.IDLE);
						break;
					}
				}

				position += step;
				cachedTransform.position = position;
			}
			yield return null;
		}
		NextState ();
	}

	protected virtual IEnumerator ATTACKREADY()
	{
		// Waits until SetState(ATTACK), the only change this state permits.
		while (_state == STATE.ATTACKREADY) {
			yield return null;
		}	
		NextState ();
	}

	protected virtual IEnumerator ATTACK()
	{
		yield return null;
		if (_state == STATE.ATTACK) {		
			// Runs the skill's Action coroutine to completion and returns to IDLE only if nothing
			// else, such as a stun or death, changed the state in the meantime.
			yield return StartCoroutine (_castSkill.Action (this));
			if (_state == STATE.ATTACK) {
				SetState (STATE.IDLE);
			}
		}
		NextState ();
	}

	protected virtual IEnumerator STUN()
	{
		// The stun marker is spawned 1.8 units above the character, and only once per stun even
		// when hits extend it.
		if (m_stunEffect == null) {
			m_stunEffect = ObjectPool.Spawn ("@Sturn", new Vector3 (0, 1.8f, 0), cachedTransform);
			var anim = m_stunEffect.GetComponent<SpriteAnimation> ();
			anim.init ();
			anim.PlayAwake ();
		}

		yield return null;
		// The countdown pauses while the game is paused.
		while (_stunDuration > 0f) {
			yield return new WaitForSeconds (0.02f);
			if (!GameManager.isPause) {
				_stunDuration -= Time.deltaTime * GameManager.timeScale; 
			}	
		}

		if (m_stunEffect != null) {
			ObjectPool.Recycle (m_stunEffect.name, m_stunEffect);
			m_stunEffect = null;
		}

		if (_state == STATE.STUN)
		{
			// Written directly because SetState refuses to leave STUN. If Dead has already set
			// DEAD, that state is kept.
			_state = STATE.IDLE;
		}
		NextState();
	}

	protected virtual System.Collections.IEnumerator DEAD()
	{
		PlayAnimation ("Dead");
		var scale = spriteAnimation.transform.localScale;
		// The corpse faces away from the push's x direction, and the die effect is placed 1.2
		// units toward the facing side.
		if (_veclocity.x < 0) {
			scale.x = Mathf.Abs (scale.x);
			spriteAnimation.transform.localScale = scale;
			_direction = -1;
		} else {
			scale.x = -Mathf.Abs (scale.x);
			spriteAnimation.transform.localScale = scale;
			_direction = 1;
		}

		if(m_stunEffect != null)
		{
			ObjectPool.Recycle (m_stunEffect.name, m_stunEffect);
			m_stunEffect = null;
		}

		EffectManager.instance.playEffect (EffectManager.effectType.DieEffect, cachedTransform.position + new Vector3(1.2f*_direction,0,0));
		yield return new WaitForSeconds (1f);

		// Waits for any hop from the killing blow to land before DeadEffect.
		while (_veclocity.z > _veclocityYLimit) {
			yield return null;
		}

		DeadEffect ();
	}

	/// <summary>
	/// Fades the sprite by one alpha unit per scaled second, then removes the character from the
	/// manager and deactivates the object.
	/// </summary>
	protected virtual IEnumerator deadUpdate()
	{
        float alpha = 1f;
        while (true)
        {
            if (!GameManager.isPause)
            {
                var spriteColor = spriteAnimation.GetColor();
                alpha -= Time.deltaTime * GameManager.timeScale;
                spriteColor.a = alpha;

                if (alpha <= 0)
                {
                    alpha = 0f;
                    spriteColor.a = alpha;
                    spriteAnimation.SetColor(spriteColor);
                    CharacterManager.instance.RemoveCharacter(this);
                    cachedGameObject.SetActive(false);
                    spriteAnimation.forceStopAnimation(true);
                    break;
                }
                spriteAnimation.SetColor(spriteColor);
            }
            yield return null;
        }
    }
    #endregion

    /// <summary>
    /// Stops any current voice first. With random set, Random.Range picks an index in [type, type +
    /// randomCount), and a randomCount of 0 yields type itself. An index beyond the voice list
    /// plays nothing.
    /// </summary>
    protected void PlayAudio(AudioManager.CivilianVoice type, bool random = false, int randomCount = 0, bool loop = false, float volume = 1, float pitch = 1)
    {
        audioObject.Stop();
        int number = 0;
        if(random)
        {
            number = UnityEngine.Random.Range((int)type, (int)type + randomCount);
        }
        else
        {
            number = (int)type;
        }
        float volumeSetting = GameManager.EffectVolume;
        if (AudioManager.Instance.voiceSound.Count > number)
            audioObject.Play(AudioManager.Instance.voiceSound[number],loop, volumeSetting, pitch, false);
    }

    /// <summary>
    /// Only x and y are returned; the depth in z is dropped.
    /// </summary>
    public Vector2 GetPosition()
    {
        return cachedTransform.position;
    }

    public Color ColliderColor = Color.green;
    public Color GetColliderColor()
    {
        return ColliderColor;
    }

    public void SetColliderColor(Color color)
    {
        ColliderColor = color;
    }
}
