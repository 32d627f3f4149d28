/*
 * A rescue vehicle whose behaviour depends on the stage type passed to Init, which must run first
 * because it stores the escape point and sheet data that the other methods read. In normal rescue,
 * CallRescue slides the vehicle in and RideVehicleNormal assigns waiting civilians to seats.
 * TakeCivilian counts boarders, and at capacity ReturnRescue drives the vehicle off and starts
 * CountReturnTime, which recalls it if civilians remain. In sit-in rescue, each boarder is removed
 * from the point's list, and the last one sends the vehicle off and ends the game. In scroll
 * rescue, the vehicle has HP and a collision entry; OnHit can destroy it for a loss, and
 * ScrollEndMove drives it out to finish the stage.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;

public class EscapeVehicle : ObjectBase, IQuadTreeObject
{
    public SpriteRenderer VehicleRenderer;
    public float ReturnTime;
    /// <summary>
    /// Seconds left before a departed normal-mode vehicle may be called again; set from ReturnTime
    /// and counted down by CountReturnTime.
    /// </summary>
    private float currentTime;
    /// <summary>
    /// Set when a call-in starts and cleared only at the end of CountReturnTime, so repeated
    /// CallRescue calls are ignored until then.
    /// </summary>
    private bool isTransporting;
    private Vector3 targetPos;
    private Vector3 returnPos;
    private EscapePoint targetPoint;
    public int MaxSeatNum;
    /// <summary>
    /// CurrentSeatNum counts civilians given a seat by RideVehicleNormal, while rideNum counts
    /// those who actually boarded through TakeCivilian; both return to zero when the vehicle
    /// arrives.
    /// </summary>
    public int CurrentSeatNum;
    private int rideNum;
    private VehicleUI vehicleUI;
    private StageSheetData sheetData;
    private float offscreenTime;
    public Transform LadderTrans;
    public Transform ImageTrans;
    public Transform HitTrans;
    public float maxHP;
    public float curHP;
    /// <summary>
    /// Civilians to drop from the escape point's list after RideVehicleNormal's loop, since
    /// removing inside the indexed loop would shift later entries and skip them.
    /// </summary>
    private Queue<CharacterCivilian> removeQueue = new Queue<CharacterCivilian>();
    public Color ColliderColor = UnityEngine.Color.green;
    public bool StageEnd;

    public void Init(EscapePoint point, StageSheetData data)
    {
        sheetData = data;
        targetPoint = point;
        returnPos = point.cachedTransform.position;
        targetPos = returnPos;

        // Distance from the stage's left bound to the escape point; adding it again places the
        // hidden start position as far to the right. E.g. point x 10, MinPos.x -5: Xrange 15,
        // returnPos.x 25 plus the vehicle's world x scale.
        var Xrange = returnPos.x - Singleton<StageManager>.instance.CurrentStage.stageData.MinPos.x;

        switch (data.Type)
        {
            case StageManager.StageType.NORMAL_RESCUE:
                /// 차량 후퇴 위치 수정
                returnPos.x += Xrange + cachedTransform.lossyScale.x;
                returnPos.y += 0.8f;
                cachedTransform.position = returnPos;
                rideNum = 0;
                MaxSeatNum = data.VehicleMax;
                vehicleUI = ObjectPool.Spawn("@VehicleUI", Vector3.zero, Singleton<GameManager>.instance.ingameFieldTransform).GetComponent<VehicleUI>();
                vehicleUI.Init(data.VehicleMax, this);
                ReturnTime = data.VehicleTime;
                isTransporting = false;
                VehicleRenderer.enabled = false;
                break;
            case StageManager.StageType.SITIN_RESCUE:
                /// 차량 후퇴 위치 수정
                returnPos.x += Xrange + cachedTransform.lossyScale.x;
                returnPos.y += 5.6f;
                cachedTransform.position = returnPos;
                isTransporting = false;
                VehicleRenderer.enabled = false;
                break;
            case StageManager.StageType.SCROLL_RESCUE:
                // Here returnPos serves only as the end-of-stage target, 7 units right of the
                // escape point; the vehicle itself starts 7 units left of the player, with z
                // copied from y.
                returnPos.x += 7f;
                maxHP = 200;
                curHP = maxHP;
                vehicleUI = ObjectPool.Spawn("@VehicleUI", Vector3.zero, Singleton<GameManager>.instance.ingameFieldTransform).GetComponent<VehicleUI>();
                vehicleUI.Init(this);
                offscreenTime = 0f;
                
                StageEnd = false;
                var cPos = Singleton<CharacterManager>.instance.Player.cachedTransform.position;
                cPos.x -= 7f;
                cPos.z = cPos.y;
                cachedTransform.position = cPos;
                
                // Registered as a moving object so collision queries find it; OnRemove takes it
                // out again.
                Singleton<CollisionManager>.instance.InsertMoveObject(this);
                break;

        }
    }

    void Update()
    {
        // World point at the left edge, vertical middle, of the camera view.
        var minView = Singleton<CameraFollow>.instance.targetCamera.ViewportToWorldPoint(new Vector2(0, 0.5f));
        if (sheetData != null && sheetData.Type == StageManager.StageType.SCROLL_RESCUE)
        {
            // A scroll vehicle left behind is pulled toward the left screen edge. offscreenTime
            // only grows here, so once the summed off-screen time reaches 1 s the lerp factor is 1
            // and the vehicle snaps to the edge.
            if (cachedTransform.position.x < minView.x)
            {
                offscreenTime += Time.deltaTime;
                var edgePos = new Vector3(minView.x, cachedTransform.position.y, cachedTransform.position.z);
                edgePos = Vector3.Lerp(cachedTransform.position, edgePos, offscreenTime);
                cachedTransform.position = edgePos;
            }
        }
    }

    public void CallRescue(StageManager.StageType type = StageManager.StageType.NORMAL_RESCUE)
    {
        // Made visible in every mode, although only normal and sit-in move the vehicle here.
        VehicleRenderer.enabled = true;
        switch (type)
        {
            case StageManager.StageType.NORMAL_RESCUE:
                if (isTransporting) return;
                isTransporting = true;
                // Slides to the escape point in 1 s; only on arrival are the seats reset and
                // VehicleArrived set, which ReturnRescue's normal branch requires.
                cachedTransform.DOMoveX(targetPos.x, 1f).OnComplete(() =>
                {
                    CurrentSeatNum = 0;
                    rideNum = 0;
                    targetPoint.VehicleArrived = true;
                });
                break;
            case StageManager.StageType.SITIN_RESCUE:
                if (isTransporting) return;
                isTransporting = true;
                cachedTransform.DOMoveX(targetPos.x, 1f).OnComplete(() =>
                {
                    targetPoint.VehicleArrived = true;
                });
                break;
            case StageManager.StageType.SCROLL_RESCUE:
                break;
        }
    }

    /// <summary>
    /// Seats waiting civilians in list order, skipping any already riding, until MaxSeatNum is
    /// reached. E.g. five waiting, MaxSeatNum 3, CurrentSeatNum 0: the first three are sent to this
    /// vehicle and dropped from the list, and two stay.
    /// </summary>
    public void RideVehicleNormal()
    {
        for (var i = 0; i < targetPoint.RescueList.Count; ++i)
        {
            if (CurrentSeatNum < MaxSeatNum)
            {
                if (targetPoint.RescueList[i]._stance != CharacterCivilian.STANCE.RIDE_VEHICLE)
                {
                    targetPoint.RescueList[i]._stance = CharacterCivilian.STANCE.RIDE_VEHICLE;
                    targetPoint.RescueList[i].TargetVehicle = this;
                    removeQueue.Enqueue(targetPoint.RescueList[i]);
                    CurrentSeatNum++;
                }
            }
            else break;
        }

        while (removeQueue.Count > 0)
        {
            targetPoint.RescueList.Remove(removeQueue.Dequeue());
        }
    }
    /// <summary>
    /// Sends every civilian left at the point to this vehicle with no seat limit and without
    /// removing them; sit-in TakeCivilian removes each one as it boards.
    /// </summary>
    public void RideVehicleClear()
    {
        targetPoint.VehicleArrived = false;
        for (var i = 0; i < targetPoint.RescueList.Count; ++i)
        {
            if (targetPoint.RescueList[i]._stance != CharacterCivilian.STANCE.RIDE_VEHICLE)
            {
                targetPoint.RescueList[i]._stance = CharacterCivilian.STANCE.RIDE_VEHICLE;
                targetPoint.RescueList[i].TargetVehicle = this;
            }
        }
    }

    public void ReturnRescue(StageManager.StageType type = StageManager.StageType.NORMAL_RESCUE)
    {
        switch (type)
        {
            case StageManager.StageType.NORMAL_RESCUE:
                // Runs once per arrival: VehicleArrived is cleared at once, so a second call
                // before the next arrival returns here.
                if(!targetPoint.VehicleArrived) return;
                targetPoint.VehicleArrived = false;
                currentTime = ReturnTime;
                // Drives to a tenth of the negated start x, e.g. -2.5 for returnPos.x 25. It then
                // hides, jumps back to the start position and clears the seat icons, ready for the
                // next CallRescue.
                cachedTransform.DOMoveX(returnPos.x * -0.1f, 1f).OnComplete(() =>
                {
                    VehicleRenderer.enabled = false;
                    cachedTransform.position = returnPos;
                    vehicleUI.ClearSeatImage();
                });
                // The cooldown runs alongside the drive-away tween, not after it.
                StopCoroutine(CountReturnTime());
                StartCoroutine(CountReturnTime());
                break;
            case StageManager.StageType.SITIN_RESCUE:
                cachedTransform.DOMoveX(returnPos.x * -0.1f, 1f).OnComplete(() =>
                    {
                        Singleton<GameManager>.instance.GameEndByStageType(type);
                    });
                break;
            case StageManager.StageType.SCROLL_RESCUE:
                break;
        }
    }

    public void TakeCivilian(CharacterCivilian civilian, StageManager.StageType type = StageManager.StageType.NORMAL_RESCUE)
    {
        switch (type)
        {
            case StageManager.StageType.NORMAL_RESCUE:
                // The vehicle leaves as soon as the boarded count reaches MaxSeatNum.
                rideNum++;
                Singleton<GameManager>.instance.RescueCivilian();
                vehicleUI.SetSeatImage();
                if (rideNum >= MaxSeatNum)
                {
                    ReturnRescue();
                }

                break;
            case StageManager.StageType.SITIN_RESCUE:
                Singleton<GameManager>.instance.RescueCivilian();
                // Boarding the last civilian at the point sends the vehicle away, and that exit
                // ends the game for this stage type.
                targetPoint.RescueList.Remove(civilian);
                if (targetPoint.RescueList.Count <= 0)
                {
                    ReturnRescue(type);
                }

                break;
            case StageManager.StageType.SCROLL_RESCUE:
                break;
        }
    }

    /// <summary>
    /// Counts currentTime down by frame time scaled with GameManager.timeScale, skipping paused
    /// frames and updating the point's cooldown display. At zero it clears isTransporting and calls
    /// the vehicle back if civilians are still waiting.
    /// </summary>
    IEnumerator CountReturnTime()
    {
        while (currentTime > 0f)
        {
            if (!GameManager.isPause)
            {
                currentTime -= Time.deltaTime*GameManager.timeScale;
                targetPoint.CoolDown.SetCoolDown(currentTime, ReturnTime);
            }

            yield return null;
        }

        isTransporting = false;
        // Set to exactly zero because the last frame can take it below zero.
        currentTime = 0f;
        targetPoint.CoolDown.SetCoolDown(currentTime, ReturnTime);

        if (targetPoint.RescueList.Count > 0)
        {
            CallRescue();
        }
    }

    public void OnHit(float damage)
    {
        // Hits after HP has run out are ignored, so VehicleDestroy runs once. E.g. curHP 30 and
        // damage 50: HP becomes -20 and the vehicle is destroyed.
        if (curHP <= 0f)
        {
            return;
        }

        curHP -= damage;
        vehicleUI.Reload();
        if (curHP <= 0f)
        {
            VehicleDestroy();
        }
    }

    public void ScrollEndMove()
    {
        // StageEnd makes the end drive and the game-end call happen once per Init.
        if (StageEnd)
        {
            return;
        }

        cachedTransform.DOMoveX(returnPos.x, 2f).OnComplete(() =>
        {
            Singleton<GameManager>.instance.GameEndByStageType(Singleton<StageManager>.instance.CurrentStageType);
        });
        StageEnd = true;
    }

    /// <summary>
    /// Returns the UI, drops the collision entry, plays an explosion scaled by 8 at the image and
    /// ends the game as a loss.
    /// </summary>
    public void VehicleDestroy()
    {
        OnRemove();
        var fEffect = ObjectPool.Spawn("@ExplosionEffect", ImageTrans.position, null);
        fEffect.transform.localScale = Vector3.one * 8;
        Singleton<GameManager>.instance.GameEnd(false);
    }

    public void OnRemove()
    {
        if (vehicleUI != null)
            ObjectPool.Recycle("@VehicleUI", vehicleUI.gameObject);
        Singleton<CollisionManager>.instance.RemoveObject(this);
    }

    /// <summary>
    /// Position reported to the quad tree: the image transform when it is set, otherwise the root.
    /// </summary>
    public Vector2 GetPosition()
    {
        if (ImageTrans != null)
            return ImageTrans.position;
        return cachedTransform.position;
    }

    public Color GetColliderColor()
    {
        return ColliderColor;
    }

    public void SetColliderColor(Color color)
    {
        ColliderColor = color;
    }

    
}
