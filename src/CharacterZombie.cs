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

  protected float m_attackOffset;

  protected float m_curExp;

  protected float attackRange;

  public bool isAttention;

  protected Vector3 attentionPos;

  public bool IsSpawned;
  protected Vector2 spawnPos;

  public override void Init()
  {
    isAttention = false;
    IsSpawned = false;
    base.Init();
  }

  protected override void AI()
  {
    Stage currentStage = Singleton<StageManager>.instance.CurrentStage;
    Vector2 vector2_1 = Vector2.zero;
    Vector2 vector2_2 = Vector2.zero;
    switch (Singleton<StageManager>.instance.CurrentStageType)
    {
      case StageManager.StageType.NORMAL_RESCUE:
      case StageManager.StageType.SCROLL_RESCUE:
        vector2_1 = (Vector2) currentStage.stageData.MinPos;
        vector2_2 = (Vector2) currentStage.stageData.MaxPos;
        break;
      case StageManager.StageType.SITIN_RESCUE:
        vector2_1 = (Vector2) currentStage.BoxColliderArea.bounds.min;
        vector2_2 = (Vector2) currentStage.BoxColliderArea.bounds.max;
        break;
    }
    // AI only runs until the zombie has walked inside the stage area; once IsSpawned is set, later
    // calls return at once.
    if (IsSpawned || !((Object) currentStage != (Object) null))
      return;
    // Shrink the area by one unit on each side so a zombie counts as spawned only when it is one
    // unit inside the edge.
    ++vector2_1.x;
    ++vector2_1.y;
    --vector2_2.x;
    --vector2_2.y;
    Vector2 vector2_3 = (Vector2) cachedTransform.position;
    Vector2 _position = vector2_3;
    // Assume inside; any edge test below that fails clears IsSpawned and lets the zombie pass
    // through walls while it steps in.
    IsSpawned = true;
    _isIgnoreColision = false;
    // Each outside axis nudges the target one unit inward, so a zombie past a corner moves
    // diagonally, e.g. (-3,-3) with min (0,0) heads to (-2,-2).
    if ((double) vector2_1.x > (double) vector2_3.x)
    {
      ++_position.x;
      IsSpawned = false;
      _isIgnoreColision = true;
    }
    if ((double) vector2_1.y > (double) vector2_3.y)
    {
      ++_position.y;
      IsSpawned = false;
      _isIgnoreColision = true;
    }
    if ((double) vector2_2.x < (double) vector2_3.x)
    {
      --_position.x;
      IsSpawned = false;
      _isIgnoreColision = true;
    }
    if ((double) vector2_2.y < (double) vector2_3.y)
    {
      --_position.y;
      IsSpawned = false;
      _isIgnoreColision = true;
    }
    this.MoveTo(_position);
  }

  /// <summary>
  /// Target priority: player first, then a visible civilian, then the nearest bunker, and last the
  /// escape vehicle.
  /// </summary>
  protected virtual void findTarget()
  {
    if (Singleton<StageManager>.instance.CurrentStage.StageEnd)
      return;
    // Scroll stages search only 4 units; the other stage types use 100. Any other stage type
    // leaves the radius at 0.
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
    this.targetCharacter = Singleton<CharacterManager>.instance.GetCharacterNearest(Character.TYPE.CIVILIAN, (Vector2) this.cachedTransform.position, (float) Radius);
    this.targetPlayer = Singleton<CharacterManager>.instance.GetCharacterNearest(Character.TYPE.PLAYER, (Vector2) this.cachedTransform.position, (float) Radius);
    // Civilians being rescued or riding the vehicle are dropped, as are civilians horizontally
    // outside the camera view.
    if ((Object) this.targetCharacter != (Object) null)
    {
      Vector2 vector2_1 = (Vector2) Camera.main.ViewportToWorldPoint(Vector2.one);
      Vector2 vector2_2 = (Vector2) Camera.main.ViewportToWorldPoint(Vector2.zero);
      // The cast assumes GetCharacterNearest with CIVILIAN only returns CharacterCivilian objects.
      CharacterCivilian targetCharacter = (CharacterCivilian) this.targetCharacter;
      if (targetCharacter._stance == CharacterCivilian.STANCE.TOUCH_RESCUE || targetCharacter._stance == CharacterCivilian.STANCE.RIDE_VEHICLE)
        this.targetCharacter = (Character) null;
      else if ((double) targetCharacter.cachedTransform.position.x > (double) vector2_1.x || (double) targetCharacter.cachedTransform.position.x < (double) vector2_2.x)
        this.targetCharacter = (Character) null;
    }
    if ((Object) this.targetCharacter != (Object) null || (Object) this.targetPlayer != (Object) null)
    {
      this.targetBunker = (Bunker) null;
      this.targetVehicle = (EscapeVehicle) null;
      // A player in range always wins over a civilian, and the civilian target is cleared.
      if ((Object) this.targetPlayer != (Object) null)
      {
        this.TargetTrans = this.targetPlayer.cachedTransform;
        this.targetCharacter = (Character) null;
      }
      else
        this.TargetTrans = this.targetCharacter.cachedTransform;
    }
    else
    {
      if (!((Object) this.targetCharacter == (Object) null))
        return;
      this.targetCharacter = (Character) null;
      this.targetBunker = Stage.instance.getBunkerNearest((Vector2) this.cachedTransform.position);
      if ((Object) this.targetBunker != (Object) null)
      {
        this.TargetTrans = this.targetBunker.cachedTransform;
      }
      else
      {
        // With no bunker left, the escape vehicle's hit transform becomes the target.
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
    ObjectPool.Recycle("@EnemyHP", this.m_cachedEnemyHP.cachedGameObject);
    this.m_cachedEnemyHP = (EnemyHP) null;
    Singleton<CharacterManager>.instance.ZombieList.Remove(this);
  }

  /// <summary>
  /// Picks an attack spot around the target, pulled back from any wall between the target and that
  /// spot.
  /// </summary>
  protected void MoveCalcul()
  {
    // The spot sits 0.5 units out for characters and 1 unit out for bunkers.
    float num1 = 0.5f;
    if ((Object) this.targetCharacter == (Object) null && (Object) this.targetBunker != (Object) null)
      num1 = 1f;
    Vector2 vector2_1 = (Vector2) this.TargetTrans.position + new Vector2(0.0f, 0.5f);
    float attackOffset = this.m_attackOffset;
    if ((Object) this.targetCharacter != (Object) null)
    {
      // For character targets the offset angle is folded to within 60 degrees of 180 or 0, e.g. 75
      // gives 15 and then -45; -30 gives 210.
      float num2 = attackOffset % 60f;
      double num3 = (double) num2;
      attackOffset = (float) (num3 < 0.0 ? (double) num2 + 240.0 : (double) num2 + -60.0);
    }
    float num4 = attackOffset * ((float)Mathf.PI / 180f);
    // The x term is scaled by 3, so the ring is an ellipse three times wider than tall.
    Vector2 vector2_2 = vector2_1 + new Vector2(Mathf.Cos(num4) * 3f, Mathf.Sin(num4)) * num1;
    Vector2 vector2_3 = vector2_2 - vector2_1;
    RaycastHit2D raycastHit2D = Physics2D.Raycast(vector2_1, vector2_3, Mathf.Sqrt(vector2_3.sqrMagnitude), 1 << LayerMask.NameToLayer("Wall"));
    // If a wall lies between, stop 0.3 units short of the hit point on the target's side.
    if ((bool) raycastHit2D)
      vector2_2 = raycastHit2D.point + (vector2_1 - raycastHit2D.point).normalized * 0.3f;
    this.MoveTo(vector2_2);
  }

  /// <summary>
  /// Movement loop: steps toward the next waypoint or the destination each frame, sliding or
  /// detouring around walls.
  /// </summary>
  protected override IEnumerator MOVE()
  {
    yield return (object) null;
    this.PlayAnimation("Walk", true, 0.1f);
    this._wayPoint.Clear();
    while (this._state == Character.STATE.MOVE)
    {
      // AI may redirect the zombie toward the stage interior before it has spawned.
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
        Vector2 position = (Vector2) this.cachedTransform.position;
        float num2 = this._moveSpeed * Time.deltaTime * GameManager.timeScale;
        // The step is halved, so the zombie moves at half of _moveSpeed per second.
        float num3 = num2 * 0.5f;
        // While holding a direction after a wall hit, dist stays fixed so the zombie keeps sliding
        // the same way.
        if (this._isIgnoreColision || !this.holdDrirection)
          this.dist = destPosition - position;
        Vector3 localScale = this.spriteAnimation.transform.localScale;
        if ((double) this.dist.x < 0.0)
        {
          localScale.x = -Mathf.Abs(localScale.x);
          this.spriteAnimation.transform.localScale = localScale;
          this._direction = -1;
        }
        else if ((double) this.dist.x > 0.0)
        {
          localScale.x = Mathf.Abs(localScale.x);
          this.spriteAnimation.transform.localScale = localScale;
          this._direction = 1;
        }
        Vector2 vector2 = this.dist.normalized * num3;
        if (!this._isIgnoreColision)
        {
          RaycastHit2D raycastHit2D = Physics2D.Raycast(position, vector2.normalized, vector2.magnitude, 1 << LayerMask.NameToLayer("Wall"));
          if ((bool) raycastHit2D)
          {
            // Test each axis on its own to tell whether the wall blocks x, y or only the diagonal.
            bool flag1 = (bool) Physics2D.Raycast(position, (Vector2) new Vector3(vector2.x, 0.0f, 0.0f).normalized, Mathf.Abs(vector2.x), 1 << LayerMask.NameToLayer("Wall"));
            bool flag2 = (bool) Physics2D.Raycast(position, (Vector2) new Vector3(0.0f, vector2.y, 0.0f).normalized, Mathf.Abs(vector2.y), 1 << LayerMask.NameToLayer("Wall"));
            bool flag3 = flag1 ^ flag2;
            // While sliding, the move snaps to one axis at full step; blocked on neither or on
            // both axes, the second branch overrides the first.
            if (this.holdDrirection)
            {
              if (flag1 || !flag3)
              {
                vector2.x = 0.0f;
                vector2.y = (double) vector2.y < 0.0 ? -num3 : num3;
              }
              if (flag2 || !flag3)
              {
                vector2.x = (double) vector2.x < 0.0 ? -num3 : num3;
                vector2.y = 0.0f;
              }
            }
            else
            {
              // A detour search: step up to 100 offsets perpendicular to the blocked axis, each at
              // least 0.2 units, and keep the first one that has a clear path on the original axis
              // and a clear path to reach it.
              this.holdDrirection = flag1 || flag2;
              List<Vector2> vector2List = new List<Vector2>();
              if (flag1 || !flag3)
              {
                float num4 = Mathf.Max(0.2f, Mathf.Abs(vector2.normalized.y));
                for (int index = 1; index <= 100; ++index)
                {
                  if (!(bool) Physics2D.Raycast(position + new Vector2(0.0f, num4 * (float) index), new Vector2(vector2.x, 0.0f).normalized, Mathf.Abs(vector2.x), 1 << LayerMask.NameToLayer("Wall")))
                  {
                    if (!(bool) Physics2D.Raycast(position, new Vector2(0.0f, num4 * (float) index).normalized, num4 * (float) index, 1 << LayerMask.NameToLayer("Wall")))
                      vector2List.Add(position + new Vector2(0.0f, num4 * (float) index));
                    break;
                  }
                }
                for (int index = 1; index <= 100; ++index)
                {
                  if (!(bool) Physics2D.Raycast(position + new Vector2(0.0f, -num4 * (float) index), new Vector2(vector2.x, 0.0f).normalized, Mathf.Abs(vector2.x), 1 << LayerMask.NameToLayer("Wall")))
                  {
                    if (!(bool) Physics2D.Raycast(position, new Vector2(0.0f, -num4 * (float) index).normalized, num4 * (float) index, 1 << LayerMask.NameToLayer("Wall")))
                      vector2List.Add(position + new Vector2(0.0f, -num4 * (float) index));
                    break;
                  }
                }
              }
              if (flag2 || !flag3)
              {
                float num4 = Mathf.Max(0.2f, Mathf.Abs(vector2.normalized.x));
                for (int index = 1; index <= 100; ++index)
                {
                  if (!(bool) Physics2D.Raycast(position + new Vector2(num4 * (float) index, 0.0f), new Vector2(0.0f, vector2.y).normalized, Mathf.Abs(vector2.y), 1 << LayerMask.NameToLayer("Wall")))
                  {
                    if (!(bool) Physics2D.Raycast(position, new Vector2(num4 * (float) index, 0.0f).normalized, num4 * (float) index, 1 << LayerMask.NameToLayer("Wall")))
                      vector2List.Add(position + new Vector2(num4 * (float) index, 0.0f));
                    break;
                  }
                }
                for (int index = 1; index <= 100; ++index)
                {
                  if (!(bool) Physics2D.Raycast(position + new Vector2(-num4 * (float) index, 0.0f), new Vector2(0.0f, vector2.y).normalized, Mathf.Abs(vector2.y), 1 << LayerMask.NameToLayer("Wall")))
                  {
                    if (!(bool) Physics2D.Raycast(position, new Vector2(-num4 * (float) index, 0.0f).normalized, num4 * (float) index, 1 << LayerMask.NameToLayer("Wall")))
                      vector2List.Add(position + new Vector2(-num4 * (float) index, 0.0f));
                    break;
                  }
                }
              }
              // Of the candidates, the one closest to the destination becomes the single waypoint.
              if (vector2List.Count > 0)
              {
                this._wayPoint.Clear();
                Vector2 closest = vector2List[0];
                for (int index = 1; index < vector2List.Count; ++index)
                {
                  if ((destPosition - vector2List[index]).sqrMagnitude < (destPosition - closest).sqrMagnitude)
                    closest = vector2List[index];
                }
                this._wayPoint.Enqueue(closest);
                this.holdDrirection = false;
                yield return (object) null;
                continue;
              }
              // No way around was found, so the zombie stops where it is.
              this._wayPoint.Clear();
              this._destPosition = position;
              this.holdDrirection = false;
              yield return (object) null;
              continue;
            }
          }
          else
          {
            this.holdDrirection = false;
          }
        }
        float distance = Vector2.Distance(destPosition, position);
        // Within 0.1 units it snaps onto the point; reaching a waypoint continues without
        // yielding, reaching the destination goes to IDLE.
        if ((double) distance < 0.10000000149011612)
        {
          position = destPosition;
          this.cachedTransform.position = (Vector3) position;
          if (this._wayPoint.Count > 0)
          {
            this._wayPoint.Dequeue();
            continue;
          }
          this.SetState(Character.STATE.IDLE);
          break;
        }
        position += vector2;
        this.cachedTransform.position = (Vector3) position;
      }
      yield return (object) null;
    }
    this.NextState();
  }
}
