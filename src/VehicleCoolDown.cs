/*
 * Cooldown gauge that follows a target transform, one unit below it, every LateUpdate. SetCoolDown
 * hides the gauge and icon when curTime is 0 and otherwise shows them.
 */
using UnityEngine;
using UnityEngine.UI;

public class VehicleCoolDown : ObjectBase
{
    public Image TimeGauage;
    public Image VehicleImage;
    Vector3 offset;
    Transform targetTrans;

    public void Init(Transform target)
    {
        targetTrans = target;
        cachedTransform.localScale = Vector3.one;
        offset = Vector3.down;
        SetCoolDown();
    }

    public void SetCoolDown(float curTime = 0, float totalTime = 0)
    {
        if(curTime == 0)
        {
            TimeGauage.transform.parent.gameObject.SetActive(false);
            VehicleImage.gameObject.SetActive(false);
        }
        else
        {
            TimeGauage.transform.parent.gameObject.SetActive(true);
            VehicleImage.gameObject.SetActive(true);
            // The fill is the elapsed fraction: 3 of 10 seconds fills to 0.3.
            TimeGauage.fillAmount = curTime / totalTime;
        }
    }
    void LateUpdate()
	{
        if(targetTrans != null)
            cachedTransform.position = targetTrans.position + offset;
	}
}
