using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class GoUI : ObjectBase
{
    public Image GoImage;
    public Text GoText;

    bool activeInStage;

    bool animSet = false;

    /// <summary>
    /// Both parts start hidden; the flag is stored but not read in this class.
    /// </summary>
    public void Init(bool active = false)
    {
        activeInStage = active;

        GoImage.gameObject.SetActive(false);
        GoText.gameObject.SetActive(false);
    }

    public void SetVisible(bool visible)
    {
        if(visible)
        {
            GoImage.gameObject.SetActive(true);
            GoText.gameObject.SetActive(true);

            // The shake starts only once per visible spell, so repeated calls do not restart it.
            if(!animSet)
            {
                SetAnimation();
                animSet = true;
            }
        }
        else
        {
            GoImage.gameObject.SetActive(false);
            GoText.gameObject.SetActive(false);

            // Hiding puts the arrow back at rest and stops the shake, so the next show starts
            // clean.
            cachedTransform.localPosition = Vector3.zero;
            cachedTransform.DOKill();
            animSet = false;
        }
    }

    void SetAnimation()
    {
        cachedTransform.DOKill();
        cachedTransform.localPosition = Vector3.zero;
        // It swings 15 units left and back every 0.25 seconds.
        cachedTransform.DOLocalMoveX(-15f, 0.25f).SetLoops(-1, LoopType.Yoyo);
    }
}
