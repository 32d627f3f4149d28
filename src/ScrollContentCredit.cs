/*
 * Credits panel with a single item that scrolls itself upward and fades out, closing the "Credit
 * UI" window once faded. Start queues a coroutine that waits a frame and then for isReady before
 * refreshing the data. OnEnable restores full alpha and starts the per-frame scroll loop, which is
 * started and stopped by name.
 */
using System.Collections;
using UnityEngine;

public class ScrollContentCredit : ScrollContent
{
    public CanvasGroup canvasGroup;
    public override int itemCount
    {
        get { return 1; }
    }

    void Start()
    {
        LoadMessage();
        isReady = true;
    }

    public void LoadMessage()
    {
        StartCoroutine(_readyNotify());
    }

    IEnumerator _readyNotify()
    {
        yield return null;

        while (!isReady)
        {
            yield return null;
        }

        notifyDataSetChanged();
    }

    void OnEnable()
    {
        canvasGroup.alpha = 1;
        StartCoroutine("_update");
    }

    IEnumerator _update()
    {
        while (true)
        {
            scrollToAnimate();
            yield return null;
        }
    }

    void scrollToAnimate()
    {
        if (canvasGroup.alpha < 0.25f)
        {
            UIWindow.Get("Credit UI").close();
            StopCoroutine("_update");
        }
        Vector3 lp = scrollRect.ContentCurrentPosition + Vector2.up * Time.deltaTime * 100;

        scrollRect.SetPosition(lp);

        // Alpha falls by 0.001 per unit scrolled: at y 500 it is 0.5, and past y 750 it drops
        // under 0.25, so the next frame closes the window.
        if (lp.y > 0.25f)
            canvasGroup.alpha = 1 - lp.y * 0.001f;
        else
            canvasGroup.alpha = 1;

    }
}
