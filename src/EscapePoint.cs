/*
 * Builds a stage's rescue point: Init sizes the radius sprite, keeps its world half-extents as
 * radii, starts the arrow bob and spawns the escape vehicle that suits the stage type. In normal
 * stages, when the player enters the radius with followers, they move into RescueList, and
 * boarding is triggered each frame while the vehicle has arrived with free seats; sit-in stages
 * board on arrival. Update does nothing until Init has run, and ClearEscapePoint returns the
 * vehicle and cooldown to their pools.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class EscapePoint : ObjectBase
{
  public List<CharacterCivilian> RescueList = new List<CharacterCivilian>();
  public SpriteRenderer RadiusRenderer;

  public SpriteRenderer ArraowRenderer;

  public Vector2 EscapePos;

  public bool VehicleArrived;

  public EscapeVehicle Vehicle;

  public VehicleCoolDown CoolDown;

  private bool isInit;

  private CharacterPlayer player;

  public float radiusX;

  public float radiusY;

  private StageSheetData sheetData;

  public void Init(float radX, float radY, Stage stage)
  {
    this.RadiusRenderer.transform.localScale = new Vector3(radX, radY);
    // Radii come from the scaled renderer's bounds, so they are world half-sizes: a sprite one
    // unit across scaled by 4 gives 2.
    Vector3 extents = this.RadiusRenderer.bounds.extents;
    this.radiusX = extents.x;
    this.radiusY = extents.y;
    this.player = Singleton<CharacterManager>.instance.Player;
    this.sheetData = stage.SheetData;
    this.EscapePos = this.RadiusRenderer.transform.position;
    this.ArrowAnimation();
    switch (stage.SheetData.Type)
    {
      case StageManager.StageType.NORMAL_RESCUE:
        this.Vehicle = ObjectPool.Spawn("@EscapeVehicle", Vector3.zero, stage.transform).GetComponent<EscapeVehicle>();
        this.Vehicle.cachedTransform.localScale = Vector3.one;
        this.Vehicle.Init(this, this.sheetData);
        // The cooldown is spawned once and kept across Init calls until ClearEscapePoint clears
        // it.
        if (this.CoolDown != null)
          break;
        this.CoolDown = ObjectPool.Spawn("@VehicleCoolDown", Vector3.zero, Singleton<GameManager>.instance.ingameFieldTransform).GetComponent<VehicleCoolDown>();
        this.CoolDown.Init(this.cachedTransform);
        break;
      case StageManager.StageType.SITIN_RESCUE:
        this.Vehicle = ObjectPool.Spawn("@EscapeHelicopter", Vector3.zero, stage.transform).GetComponent<EscapeVehicle>();
        this.Vehicle.cachedTransform.localScale = Vector3.one;
        this.Vehicle.Init(this, this.sheetData);
        break;
      case StageManager.StageType.SCROLL_RESCUE:
        this.Vehicle = ObjectPool.Spawn("@EscapeVehicle", Vector3.zero, stage.transform).GetComponent<EscapeVehicle>();
        this.Vehicle.cachedTransform.localScale = Vector3.one;
        this.Vehicle.Init(this, this.sheetData);
        // Scroll stages deactivate the point, so Unity stops calling its Update.
        this.gameObject.SetActive(false);
        break;
    }
    this.isInit = true;
  }

  private void Update()
  {
    if (!this.isInit)
      return;
    switch (this.sheetData.Type)
    {
      case StageManager.StageType.NORMAL_RESCUE:
        this.CheckPlayerInRadius();
        if (!this.VehicleArrived || this.RescueList.Count <= 0 || this.Vehicle.CurrentSeatNum >= this.Vehicle.MaxSeatNum)
          break;
        this.Vehicle.RideVehicleNormal();
        break;
      case StageManager.StageType.SITIN_RESCUE:
        if (!this.VehicleArrived)
          break;
        this.Vehicle.RideVehicleClear();
        break;
      case StageManager.StageType.SCROLL_RESCUE:
        break;
    }
  }

  public void ClearEscapePoint()
  {
    if (this.Vehicle != null)
    {
      // Each pool key matches the one Init used to spawn that stage type's vehicle.
      switch (this.sheetData.Type)
      {
        case StageManager.StageType.NORMAL_RESCUE:
          ObjectPool.Recycle("@EscapeVehicle", this.Vehicle.gameObject);
          break;
        case StageManager.StageType.SITIN_RESCUE:
          ObjectPool.Recycle("@EscapeHelicopter", this.Vehicle.gameObject);
          break;
        case StageManager.StageType.SCROLL_RESCUE:
          ObjectPool.Recycle("@EscapeVehicle", this.Vehicle.gameObject);
          break;
      }
      this.Vehicle.OnRemove();
      this.Vehicle = null;
    }
    if (this.CoolDown == null)
      return;
    ObjectPool.Recycle("@VehicleCoolDown", this.CoolDown.gameObject);
    this.CoolDown = null;
  }

  private void CheckPlayerInRadius()
  {
    // Hand-over needs the player inside the ellipse, following switched on, and at least one
    // follower.
    if (!Singleton<CollisionManager>.instance.CircleContains(this.radiusX, this.radiusY, this.EscapePos, this.player.cachedTransform.position) || !this.player.IsFollowOn || this.player.FollowerList.Count <= 0)
      return;
    this.Vehicle.CallRescue(StageManager.StageType.NORMAL_RESCUE);
    foreach (CharacterCivilian follower in this.player.FollowerList)
      follower._stance = CharacterCivilian.STANCE.ARRIVED_RESCUE_POINT;
    if (this.RescueList == null)
      this.RescueList = new List<CharacterCivilian>(this.player.FollowerList);
    else
      this.RescueList.AddRange(this.player.FollowerList);
    // Clearing the followers after copying them keeps the same civilians from being handed over
    // again on the next frame.
    this.player.FollowerList.Clear();
  }

  private void ArrowAnimation()
  {
    this.ArraowRenderer.transform.localPosition = Vector3.zero;
    // Killing old tweens first stops repeated Init calls from stacking bobs; the arrow rises 0.1
    // over 0.3 s and back, forever.
    this.ArraowRenderer.transform.DOKill(false);
    this.ArraowRenderer.transform.DOLocalMoveY(0.1f, 0.3f, false).SetLoops(-1, LoopType.Yoyo);
  }

  public void RemoveRescueCivil(CharacterCivilian civil)
  {
    // Only the first match is removed.
    if (!this.RescueList.Contains(civil))
      return;
    this.RescueList.Remove(civil);
  }
}
