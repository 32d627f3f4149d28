/*
 * Drives a zombie enemy: AI walks it in from outside the play area until it is a unit inside.
 * findTarget picks what to chase: a nearby player over a visible civilian, else the nearest
 * bunker, else the escape vehicle. MoveCalcul turns that target into an approach spot. The MOVE
 * coroutine calls AI every frame, walks toward a queued detour waypoint or _destPosition, and
 * steers around Wall-layer colliders by searching for a clear detour point. Dead returns the HP
 * bar to the pool and removes the zombie from the manager's zombie list.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class CharacterZombie : Character
{
  public enum PERSONALITY
  {
    AGGRESSIVE = 0,
    ORDINARY = 1,
    MEDICAL = 2
  }

  public enum DISEASETYPE
  {
    NORMAL = 0,
    RELEASE = 1,
    CONTINUE = 2,
    DESTRUCT = 3
  }

  protected CharacterZombie.DISEASETYPE _disease;
  public CharacterZombie.PERSONALITY _personality;
  public float damage;

  public SpriteRenderer minimapSprite;

  public Bunker targetBunker;

  public EscapeVehicle targetVehicle;

  public Character targetPlayer;

  protected float _lastMoveMin = 1f;
  protected float _lastMoveMax = 3f;
  protected float m_attackDly = 1f;
  protected bool _isCamouflage = true;
  protected bool m_isCanAttack = true;
  protected float m_attackTimer;

  protected SpriteRenderer _sprite;

  /// <summary>
  /// Angle in degrees around the target, used by MoveCalcul to place this zombie's approach spot.
  /// </summary>
  protected float m_attackOffset;

  protected float m_curExp;

  protected float attackRange;

  public bool isAttention;

  protected Vector3 attentionPos;

  public bool IsSpawned;
  protected Vector2 spawnPos;

  public override void Init()
  {
    // Clearing IsSpawned makes a reused zombie go through the entry walk in AI again.
    isAttention = false;
    IsSpawned = false;
    base.Init();
  }

  protected override void AI()
  {
    Stage currentStage = Singleton<StageManager>.instance.CurrentStage;
    Vector2 areaMin = Vector2.zero;
    Vector2 areaMax = Vector2.zero;
    switch (Singleton<StageManager>.instance.CurrentStageType)
    {
      case StageManager.StageType.NORMAL_RESCUE:
      case StageManager.StageType.SCROLL_RESCUE:
        areaMin = currentStage.stageData.MinPos;
        areaMax = currentStage.stageData.MaxPos;
        break;
      case StageManager.StageType.SITIN_RESCUE:
        areaMin = currentStage.BoxColliderArea.bounds.min;
        areaMax = currentStage.BoxColliderArea.bounds.max;
        break;
    }
    if (IsSpawned || currentStage == null)
      return;
    // The zombie must be a unit clear of the area's edge to count as inside: MinPos (0,0) and
    // MaxPos (10,10) give an inner box from (1,1) to (9,9).
    ++areaMin.x;
    ++areaMin.y;
    --areaMax.x;
    --areaMax.y;
    Vector2 position = cachedTransform.position;
    Vector2 nextPos = position;
    IsSpawned = true;
    _isIgnoreColision = false;
    // Each axis outside the inner box moves the target one unit inward and keeps walls ignored on
    // the way in; at (-2,5) nextPos becomes (-1,5). IsSpawned stays true only when all four checks
    // pass.
    if (areaMin.x > position.x)
    {
      ++nextPos.x;
      IsSpawned = false;
      _isIgnoreColision = true;
    }
    if (areaMin.y > position.y)
    {
      ++nextPos.y;
      IsSpawned = false;
      _isIgnoreColision = true;
    }
    if (areaMax.x < position.x)
    {
      --nextPos.x;
      IsSpawned = false;
      _isIgnoreColision = true;
    }
    if (areaMax.y < position.y)
    {
      --nextPos.y;
      IsSpawned = false;
      _isIgnoreColision = true;
    }
    this.MoveTo(nextPos);
  }

  protected virtual void findTarget()
  {
    if (Singleton<StageManager>.instance.CurrentStage.StageEnd)
      return;
    // Radius stays 0 for unlisted stage types; scroll stages search 4 units, the others 100.
    int Radius = 0;
    switch (Singleton<StageManager>.instance.CurrentStageType)
    {
      case StageManager.StageType.NORMAL_RESCUE:
        Radius = 100;
        break;
      case StageManager.StageType.SITIN_RESCUE:
        Radius = 100;
        break;
      case StageManager.StageType.SCROLL_RESCUE:
        Radius = 4;
        break;
    }
    this.targetCharacter = Singleton<CharacterManager>.instance.GetCharacterNearest(Character.TYPE.CIVILIAN, this.cachedTransform.position, Radius);
    this.targetPlayer = Singleton<CharacterManager>.instance.GetCharacterNearest(Character.TYPE.PLAYER, this.cachedTransform.position, Radius);
    // Civilians already touching a rescue, riding a vehicle, or outside the camera's horizontal
    // view are not chased.
    if (this.targetCharacter != null)
    {
      Vector2 viewMax = Camera.main.ViewportToWorldPoint(Vector2.one);
      Vector2 viewMin = Camera.main.ViewportToWorldPoint(Vector2.zero);
      CharacterCivilian targetCharacter = (CharacterCivilian) this.targetCharacter;
      if (targetCharacter._stance == CharacterCivilian.STANCE.TOUCH_RESCUE || targetCharacter._stance == CharacterCivilian.STANCE.RIDE_VEHICLE)
        this.targetCharacter = null;
      else if (targetCharacter.cachedTransform.position.x > viewMax.x || targetCharacter.cachedTransform.position.x < viewMin.x)
        this.targetCharacter = null;
    }
    // A player takes priority and clears targetCharacter; bunker and vehicle targets are cleared
    // so MoveCalcul doesn't use bunker spacing for a character.
    if (this.targetCharacter != null || this.targetPlayer != null)
    {
      this.targetBunker = null;
      this.targetVehicle = null;
      if (this.targetPlayer != null)
      {
        this.TargetTrans = this.targetPlayer.cachedTransform;
        this.targetCharacter = null;
      }
      else
        this.TargetTrans = this.targetCharacter.cachedTransform;
    }
    else
    {
      if (this.targetCharacter != null)
        return;
      this.targetCharacter = null;
      // With nobody chosen, the nearest bunker becomes the target, and only when there is none
      // does the escape vehicle's hit transform.
      this.targetBunker = Stage.instance.getBunkerNearest(this.cachedTransform.position);
      if (this.targetBunker != null)
      {
        this.TargetTrans = this.targetBunker.cachedTransform;
      }
      else
      {
        this.targetVehicle = Singleton<StageManager>.instance.CurrentStage.EscapePointInfo.Vehicle;
        this.TargetTrans = this.targetVehicle.HitTrans;
      }
    }
  }

  public virtual void Attention(Vector3 position, bool active = true)
  {
    this.attentionPos = position;
    this.isAttention = active;
  }

  public override void Dead()
  {
    base.Dead();
    // The reference is cleared after recycling so this zombie no longer points at a pooled HP bar
    // that may be reused.
    ObjectPool.Recycle("@EnemyHP", this.m_cachedEnemyHP.cachedGameObject);
    this.m_cachedEnemyHP = null;
    Singleton<CharacterManager>.instance.ZombieList.Remove(this);
  }

  protected void MoveCalcul()
  {
    // Spots sit 0.5 units out, or 1 when heading for a bunker.
    float spotDistance = 0.5f;
    if (this.targetCharacter == null && this.targetBunker != null)
      spotDistance = 1f;
    Vector2 targetPos = (Vector2) this.TargetTrans.position + new Vector2(0.0f, 0.5f);
    float attackOffset = this.m_attackOffset;
    if (this.targetCharacter != null)
    {
      // For a civilian the angle is folded into two arcs: C# % keeps the dividend's sign, so
      // folded lies in (-60, 60), negatives map to (180, 240) and the rest to [-60, 0). An offset
      // of 100 gives -20 degrees; -100 gives 200.
      float folded = attackOffset % 60f;
      attackOffset = folded < 0f ? folded + 240f : folded - 60f;
    }
    float angle = attackOffset * Mathf.Deg2Rad;
    // Cos is scaled by 3, so spots lie on an ellipse three times wider than tall; at -20 degrees
    // and distance 0.5 the spot is about (1.41, -0.17) from the centre.
    Vector2 spot = targetPos + new Vector2(Mathf.Cos(angle) * 3f, Mathf.Sin(angle)) * spotDistance;
    Vector2 toSpot = spot - targetPos;
    RaycastHit2D hit = Physics2D.Raycast(targetPos, toSpot, Mathf.Sqrt(toSpot.sqrMagnitude), 1 << LayerMask.NameToLayer("Wall"));
    // A wall between the centre and the spot pulls the spot back to 0.3 units short of the hit, on
    // the target's side.
    if (hit)
      spot = hit.point + (targetPos - hit.point).normalized * 0.3f;
    this.MoveTo(spot);
  }

  protected override IEnumerator MOVE()
  {
    yield return null;
    this.PlayAnimation("Walk", true, 0.1f);
    // Stale waypoints are dropped so each MOVE starts from _destPosition.
    this._wayPoint.Clear();
    while (this._state == Character.STATE.MOVE)
    {
      // AI runs every frame so an entering zombie keeps getting its entry target and collision
      // flag.
      this.AI();
      Vector2 destPosition;
      if (this._wayPoint.Count > 0)
      {
        destPosition = this._wayPoint.Peek();
      }
      else
      {
        destPosition = this._destPosition;
      }
      if (!GameManager.isPause)
      {
        Vector2 position = this.cachedTransform.position;
        // Half the time-scaled speed: _moveSpeed 2 at 0.02 s per frame and timeScale 1 gives 0.02
        // units.
        float speed = this._moveSpeed * Time.deltaTime * GameManager.timeScale;
        speed *= 0.5f;
        // With collision on and holdDrirection set, the old dist is kept so the zombie keeps
        // sliding instead of re-aiming.
        if (this._isIgnoreColision || !this.holdDrirection)
          this.dist = destPosition - position;
        Vector3 localScale = this.spriteAnimation.transform.localScale;
        // A dist.x of exactly 0 keeps the last facing and _direction.
        if (this.dist.x < 0f)
        {
          localScale.x = -Mathf.Abs(localScale.x);
          this.spriteAnimation.transform.localScale = localScale;
          this._direction = -1;
        }
        else if (this.dist.x > 0f)
        {
          localScale.x = Mathf.Abs(localScale.x);
          this.spriteAnimation.transform.localScale = localScale;
          this._direction = 1;
        }
        Vector2 step = this.dist.normalized * speed;
        // While entering, no wall checks run, so the zombie can cross walls.
        if (!this._isIgnoreColision)
        {
          RaycastHit2D hit = Physics2D.Raycast(position, step.normalized, step.magnitude, 1 << LayerMask.NameToLayer("Wall"));
          if (hit)
          {
            // Each axis is then tested alone; xor is true when exactly one is blocked.
            bool horizontalCheck = Physics2D.Raycast(position, new Vector3(step.x, 0.0f, 0.0f).normalized, Mathf.Abs(step.x), 1 << LayerMask.NameToLayer("Wall"));
            bool verticalCheck = Physics2D.Raycast(position, new Vector3(0.0f, step.y, 0.0f).normalized, Mathf.Abs(step.y), 1 << LayerMask.NameToLayer("Wall"));
            bool xor = horizontalCheck ^ verticalCheck;
            if (this.holdDrirection)
            {
              // The blocked axis is zeroed and the other moves at full speed; when both or neither
              // is blocked the second block wins, and since step.x was zeroed the step becomes
              // (speed, 0).
              if (horizontalCheck || !xor)
              {
                step.x = 0.0f;
                step.y = step.y < 0f ? -speed : speed;
              }
              if (verticalCheck || !xor)
              {
                step.x = step.x < 0f ? -speed : speed;
                step.y = 0.0f;
              }
            }
            else
            {
              this.holdDrirection = horizontalCheck || verticalCheck;
              List<Vector2> result = new List<Vector2>();
              // Searching up then down in steps of offset, for at most 100 tries each, it finds
              // the first height where the horizontal ray is clear, keeps that point only if the
              // vertical path to it is clear, and stops; an offset of 0.2 reaches 20 units.
              if (horizontalCheck || !xor)
              {
                float offset = Mathf.Max(0.2f, Mathf.Abs(step.normalized.y));
                for (int index = 1; index <= 100; ++index)
                {
                  if (!Physics2D.Raycast(position + new Vector2(0.0f, offset * index), new Vector2(step.x, 0.0f).normalized, Mathf.Abs(step.x), 1 << LayerMask.NameToLayer("Wall")))
                  {
                    if (!Physics2D.Raycast(position, new Vector2(0.0f, offset * index).normalized, offset * index, 1 << LayerMask.NameToLayer("Wall")))
                      result.Add(position + new Vector2(0.0f, offset * index));
                    break;
                  }
                }
                for (int index = 1; index <= 100; ++index)
                {
                  if (!Physics2D.Raycast(position + new Vector2(0.0f, -offset * index), new Vector2(step.x, 0.0f).normalized, Mathf.Abs(step.x), 1 << LayerMask.NameToLayer("Wall")))
                  {
                    if (!Physics2D.Raycast(position, new Vector2(0.0f, -offset * index).normalized, offset * index, 1 << LayerMask.NameToLayer("Wall")))
                      result.Add(position + new Vector2(0.0f, -offset * index));
                    break;
                  }
                }
              }
              // The same search runs sideways when the vertical move is blocked.
              if (verticalCheck || !xor)
              {
                float offset = Mathf.Max(0.2f, Mathf.Abs(step.normalized.x));
                for (int index = 1; index <= 100; ++index)
                {
                  if (!Physics2D.Raycast(position + new Vector2(offset * index, 0.0f), new Vector2(0.0f, step.y).normalized, Mathf.Abs(step.y), 1 << LayerMask.NameToLayer("Wall")))
                  {
                    if (!Physics2D.Raycast(position, new Vector2(offset * index, 0.0f).normalized, offset * index, 1 << LayerMask.NameToLayer("Wall")))
                      result.Add(position + new Vector2(offset * index, 0.0f));
                    break;
                  }
                }
                for (int index = 1; index <= 100; ++index)
                {
                  if (!Physics2D.Raycast(position + new Vector2(-offset * index, 0.0f), new Vector2(0.0f, step.y).normalized, Mathf.Abs(step.y), 1 << LayerMask.NameToLayer("Wall")))
                  {
                    if (!Physics2D.Raycast(position, new Vector2(-offset * index, 0.0f).normalized, offset * index, 1 << LayerMask.NameToLayer("Wall")))
                      result.Add(position + new Vector2(-offset * index, 0.0f));
                    break;
                  }
                }
              }
              // The candidate nearest the destination by squared distance becomes the only
              // waypoint, and the zombie doesn't move this frame.
              if (result.Count > 0)
              {
                this._wayPoint.Clear();
                Vector2 closest = result[0];
                for (int index = 1; index < result.Count; ++index)
                {
                  if ((destPosition - result[index]).sqrMagnitude < (destPosition - closest).sqrMagnitude)
                    closest = result[index];
                }
                this._wayPoint.Enqueue(closest);
                this.holdDrirection = false;
                yield return null;
                continue;
              }
              // With no detour found, the destination becomes the current position, so a later
              // frame's distance check sets IDLE.
              this._wayPoint.Clear();
              this._destPosition = position;
              this.holdDrirection = false;
              yield return null;
              continue;
            }
          }
          else
          {
            this.holdDrirection = false;
          }
        }
        float distance = Vector2.Distance(destPosition, position);
        // Within 0.1 units the zombie snaps onto the point; a reached waypoint is dequeued and the
        // loop goes on in the same frame without yielding, otherwise the zombie goes IDLE and
        // leaves the loop.
        if (distance < 0.1f)
        {
          position = destPosition;
          this.cachedTransform.position = position;
          if (this._wayPoint.Count > 0)
          {
            this._wayPoint.Dequeue();
            continue;
          }
          this.SetState(Character.STATE.IDLE);
          break;
        }
        position += step;
        this.cachedTransform.position = position;
      }
      yield return null;
    }
    this.NextState();
  }
}
