/*
 * Overhead UI for an EscapeVehicle, set up by one of two Init overloads. The seat version shows
 * seatCount slots and sits 1.5 units below; the HP version fills the bar from curHP / maxHP and
 * sits at an offset of (1.6, 2).
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class VehicleUI : ObjectBase
{
    public List<Image> SeatImageList;
    public Image VehicleHP;

    Vector3 offset;

    EscapeVehicle targetVehicle;

    int seatCount;

    public void Init(int seat, EscapeVehicle target)
    {
        seatCount = seat;
        targetVehicle = target;

        offset = Vector3.up * -1.5f;
        cachedTransform.localScale = Vector3.one;

        // seat must not exceed SeatImageList.Count.
        for (int i = 0; i < seatCount; i++)
            SeatImageList[i].transform.parent.gameObject.SetActive(true);

        ClearSeatImage();
    }

    public void Init(EscapeVehicle target)
    {
        targetVehicle = target;

        offset = new Vector3(0.8f, 1f) * 2;
        cachedTransform.localScale = Vector3.one;
        VehicleHP.fillAmount = targetVehicle.curHP / targetVehicle.maxHP;
    }

    public void Reload()
    {
        if(targetVehicle != null)
        {
            VehicleHP.fillAmount = targetVehicle.curHP / targetVehicle.maxHP;
        }
    }

    public void SetSeatImage()
    {
        for (int i = 0; i < seatCount; i++)
        {
            // Fills only the first empty seat per call; once all seats are shown, the call does
            // nothing.
            if (SeatImageList[i].gameObject.activeSelf == false)
            {
                SeatImageList[i].gameObject.SetActive(true);
                break;
            }
        }
    }

    public void ClearSeatImage()
    {
        for (int i = 0; i < seatCount; i++)
        {
            SeatImageList[i].gameObject.SetActive(false);
        }
    }

    void LateUpdate()
	{
        if(targetVehicle != null)
            if(targetVehicle.ImageTrans != null)
            cachedTransform.position = (Vector2)(targetVehicle.ImageTrans.position + offset);
	}
}
