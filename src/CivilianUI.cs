/*
 * Shows a civilian's health as a fill ratio and keeps the bar above a tracked transform. Init
 * binds the civilian whose health is read, and setTarget separately binds the transform the bar
 * follows.
 */
using UnityEngine;
using UnityEngine.UI;

public class CivilianUI : ObjectBase
{
    public Image CivilianHP;

    Vector3 offset;

    Transform targetTrans;

    CharacterCivilian civil;

    public void Init(CharacterCivilian target)
    {
        civil = target;

        // Scale is reset to one so a reused bar does not keep a scale left from earlier use.
        cachedTransform.localScale = Vector3.one;

        CivilianHP.fillAmount = civil.GetHP() / civil.GetMaxHP();

        offset = Vector3.up * 1.8f;
    }

    public void Reload()
    {
        if(civil != null)
            CivilianHP.fillAmount = civil.GetHP() / civil.GetMaxHP();
    }

    public void setTarget(Transform target)
    {
        targetTrans = target;
    }

    /// <summary>
    /// Positioning happens in LateUpdate, so the bar sits where the target ended up this frame. The
    /// bar stays put until setTarget has supplied a transform.
    /// </summary>
    void LateUpdate()
    {
        if(targetTrans != null)
        {
            cachedTransform.position = targetTrans.position + offset;
        }
    }
}
