/*
 * Keeps a screen-space marker for one enemy, civilian or item and points it toward targets that
 * are off screen. Each call to SetIndicatorPos places it by type: above the target when it is
 * visible, or on an inner screen border via CalculIndicatorPos. The pointer is turned by the
 * change in angle since the last turn, so curAngle must always match the rotation already applied.
 * Init also starts a fill countdown and a whole-second countdown that run for WaveTime seconds.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections;

public class DangerIndicator : ObjectBase
{
    public enum IndicatorType
    {
        ENEMY,
        CIVILIAN,
        ITEM,
    }

    public Transform PointerTrans;
    public Transform DangerImageTrans;
    public Image IndicatorImage;
    public Image WaveTimeImage;

    private Transform target;

    private Stage curStage;

    /// <summary>
    /// Rotation in radians already applied to PointerTrans relative to its stored pose. It is used
    /// to work out how far to turn next.
    /// </summary>
    private float curAngle;

    private Vector3 orgPointPos;
    private Quaternion orgPointRot;

    /// <summary>
    /// curDir is the bob direction chosen this update and prevDir the one from the last update. The
    /// bob tweens restart only when the two differ.
    /// </summary>
    private Vector2 curDir;
    private Vector2 prevDir;

    private bool isWaveStart = false;

    public float WaveTime;
    public float currentTime;

    private IndicatorType indicatorType;

    public void Init(Transform _target, IndicatorType indiType, float time = 0f)
    {
        target = _target;
        curStage = Singleton<StageManager>.instance.CurrentStage;
        // The scale is fixed at 2 on x and y on every Init, so a reused indicator does not keep an
        // old scale.
        cachedTransform.localScale = new Vector3(2f, 2f, 1f);
        curAngle = 0f;
        // The pointer's starting pose is recorded here so later resets can restore it after
        // rotations.
        orgPointPos = PointerTrans.localPosition;
        orgPointRot = PointerTrans.localRotation;

        WaveTime = time;
        WaveTimeImage.fillAmount = 1f;
        StartCoroutine(WaveWait());

        currentTime = WaveTime;
        StartCoroutine(TimeCount());

        isWaveStart = false;

        indicatorType = indiType;
        // Item indicators keep only the danger image; their sprite image is turned off and they
        // never point toward off-screen items.
        IndicatorImage.sprite = Singleton<ResourcesManager>.instance.IndicatorDic[indiType];

        if (indiType == IndicatorType.ITEM)
        {
            IndicatorImage.enabled = false;
        }
    }

    public void SetIndicatorPos()
    {
        Vector2 position = target.position;
        Vector2 screenPos = Camera.main.WorldToScreenPoint(position);
        Vector2 center = new Vector2(Screen.width, Screen.height) * 0.5f;
        Vector2 viewportPosition = Camera.main.WorldToViewportPoint(position);

        switch (indicatorType)
        {
            case IndicatorType.ENEMY:
                // The target counts as visible only when strictly inside the screen rectangle; a
                // point exactly on an edge uses the off-screen path.
                if (screenPos.x > 0 && screenPos.y > 0 && Screen.width > screenPos.x && Screen.height > screenPos.y)
                {
                    // A visible enemy gets a marker 60 pixels above it with the pointer back in
                    // its stored pose, so curAngle returns to 0.
                    screenPos.y += 60f;
                    cachedTransform.position = screenPos;
                    PointerTrans.localPosition = orgPointPos;
                    PointerTrans.localRotation = orgPointRot;
                    curAngle = 0;

                    curDir = Vector2.down;
                    SetIndicatorAnimation();
                    prevDir = curDir;
                }
                else
                {
                    CalculIndicatorPos();
                }
                break;

           case IndicatorType.CIVILIAN:
               {
                    CharacterCivilian civilian = target.GetComponent<CharacterCivilian>();

                    // The marker stays hidden while the civilian is in the TOUCH_RESCUE stance or
                    // while camera following is off. This break leaves the whole switch.
                    if(civilian._stance == CharacterCivilian.STANCE.TOUCH_RESCUE || !Singleton<CameraFollow>.instance.FollowEnable)
                    {
                        cachedGameObject.SetActive(false);
                        break;
                    }

                    if (screenPos.x > 0 && screenPos.y > 0 && Screen.width > screenPos.x && Screen.height > screenPos.y)
                    {
                        cachedGameObject.SetActive(false);
                    }
                    else
                    {
                        cachedGameObject.SetActive(false);

                        // An off-screen civilian is marked only within 800 pixels of the screen
                        // centre. For example, on a 1920 by 1080 screen a target at screen x 2000
                        // on the centre line is 1040 pixels away and stays hidden.
                        if ((screenPos - center).sqrMagnitude < Mathf.Pow(800f, 2f))
                        {
                            cachedGameObject.SetActive(true);

                            CalculIndicatorPos();
                        }
                    }
                }
                break;

            case IndicatorType.ITEM:
                {
                    if (screenPos.x > 0 && screenPos.y > 0 && Screen.width > screenPos.x && Screen.height > screenPos.y)
                    {
                        DangerImageTrans.gameObject.SetActive(true);
                        // A visible item gets its danger image 50 pixels above it. Off screen, the
                        // danger image is simply hidden.
                        screenPos.y += 50f;
                        cachedTransform.position = screenPos;
                        PointerTrans.localPosition = orgPointPos;
                        PointerTrans.localRotation = orgPointRot;
                        curAngle = 0;

                        curDir = Vector2.down;
                        SetIndicatorAnimation();
                        prevDir = curDir;
                    }
                    else
                    {
                        DangerImageTrans.gameObject.SetActive(false);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Places the marker on a box at 80% of the half-screen and turns the pointer to face the
    /// target. The angle comes from atan2(x, y), so it is measured from straight up; cos carries
    /// the vertical sign and m = cos / sin is the y-over-x slope. The marker first goes on the top
    /// or bottom edge, then clamps to a side edge if x runs past that edge. Example on 1920 by
    /// 1080: a target 1000 right and 1000 up of centre gives m = 1 and bounds (768, 432). The top
    /// edge gives (432, 432), which needs no clamp, so the marker lands at (1392, 972) with angle π
    /// and curDir up.
    /// </summary>
    void CalculIndicatorPos()
    {
        Vector2 position = target.position;
        Vector2 screenPos = Camera.main.WorldToScreenPoint(position);
        Vector2 center = new Vector2(Screen.width, Screen.height) * 0.5f;

        screenPos -= center;

        float angle = Mathf.Atan2(screenPos.x, screenPos.y);

        float cos = Mathf.Cos(angle);
        float sin = Mathf.Sin(angle);

        screenPos = center + new Vector2(sin * 150f, cos * 150f);

        float m = cos / sin;

        Vector2 bounds = center * 0.8f;

        if (cos > 0)
        {
            screenPos = new Vector2(bounds.y / m, bounds.y);

            angle = Mathf.PI;

            curDir = Vector2.up;
        }
        else
        {
            screenPos = new Vector2(-bounds.y / m, -bounds.y);

            angle = 0;

            curDir = Vector2.down;
        }

        // Side clamp: if the top or bottom point lies outside the box horizontally, the line from
        // the centre leaves through a side. The marker is put there at y = ±bounds.x · m.
        if (screenPos.x > bounds.x)
        {
            screenPos = new Vector2(bounds.x, bounds.x * m);

            angle = Mathf.PI / 2;

            curDir = Vector2.right;
        }
        else if (screenPos.x < -bounds.x)
        {
            screenPos = new Vector2(-bounds.x, -bounds.x * m);

            angle = -Mathf.PI / 2;

            curDir = Vector2.left;
        }

        screenPos += center;

        cachedTransform.position = screenPos;

        // RotateAround turns the pointer about the danger image's centre by only the difference
        // from curAngle. Resetting the pose without zeroing curAngle would make every later turn
        // wrong.
        PointerTrans.RotateAround(DangerImageTrans.position, Vector3.forward, (angle - curAngle) * Mathf.Rad2Deg);

        curAngle = angle;

        SetIndicatorAnimation();
        prevDir = curDir;
    }

    /// <summary>
    /// Puts the pointer back in its recorded pose and zeroes curAngle, so the next
    /// CalculIndicatorPos turns from a known start.
    /// </summary>
    public void ClearIndicator()
    {
        PointerTrans.localPosition = orgPointPos;
        PointerTrans.localRotation = orgPointRot;
        curAngle = 0;
    }

    void SetIndicatorAnimation()
    {
        if (curDir == prevDir)
        {
            return;
        }

        DangerImageTrans.localPosition = Vector3.zero;
        DangerImageTrans.DOKill();
        // DOKill clears any running bob first, so tweens do not stack. The new bob moves 8 units
        // toward curDir and back, 0.3 s each way, with no end.
        DangerImageTrans.DOLocalMove((curDir * 8f).ToVec3(), 0.3f).SetLoops(-1, LoopType.Yoyo);

        WaveTimeImage.transform.localPosition = Vector3.zero;
        WaveTimeImage.transform.DOKill();
        WaveTimeImage.transform.DOLocalMove((curDir * 8f).ToVec3(), 0.3f).SetLoops(-1, LoopType.Yoyo);
    }

    /// <summary>
    /// Drains the fill from 1 to 0 over WaveTime seconds and stops draining while
    /// GameManager.isPause is set. For example, with WaveTime 5 each unpaused second takes away
    /// 0.2. isWaveStart is raised when the fill reaches 0.
    /// </summary>
    IEnumerator WaveWait()
    {
        while (WaveTimeImage.fillAmount > 0f)
        {
            if (!GameManager.isPause)
            {
                WaveTimeImage.fillAmount -= 1f * Time.smoothDeltaTime / WaveTime;
            }
            yield return null;
        }

        isWaveStart = true;

        yield break;
    }

    /// <summary>
    /// Counts currentTime down in one-second steps and, unlike WaveWait, does not check
    /// GameManager.isPause.
    /// </summary>
    IEnumerator TimeCount()
    {
        while(currentTime > 0f)
        {
            yield return new WaitForSeconds(1f);
            currentTime--;
        }

        yield break;
    }

    public Transform GetTarget()
    {
        return target;
    }
}
