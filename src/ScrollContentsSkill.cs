/*
 * Five-row vertical skill list that snaps to the saved selected skill. Awake reads that index and
 * triggers a data refresh. While no drag is active, Update snaps once the vertical speed falls
 * under 250, and a release or drag end re-arms or performs the snap. ScrollTo eases to a row over
 * several frames, while ScrollToForce jumps there at once.
 */
using System.Collections;
using UnityEngine;

public class ScrollContentsSkill : ScrollContent
{
    public RectTransform rtCenter;

    public Sprite[] spriteSkill;
    public string[] stringSkill;

    public int idx;

    int m_targetItemIndex;
    bool m_isDragging = false;

    public float lpRivision = 1f;

    bool m_isMagnetEnable = true;

    public override int itemCount
    {
        get { return 5; }
    }

    void Awake()
    {
        LoadCostume();
        idx = PlayerPrefs.GetInt("PlayerSelectedSkill", 0);
        isReady = true;
    }

    void Update()
    {
        base.Update();

        if (Input.GetMouseButtonUp(0)) {
            OnPointerUp();
        }

        // m_isMagnetEnable makes the snap fire once per release; OnPointerUp sets it again only if
        // a drag was in progress.
        if(!m_isDragging && m_isMagnetEnable)
        {
            if(Mathf.Abs(scrollRect.velocity.y) < 250)
            {
                Magnet();
                m_isMagnetEnable = false;
            }
        }

        if (m_cells == null) return;

        RefreshInformation();
    }

    void RefreshInformation()
    {
    }



    public void LoadCostume()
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

    public void ScrollTo(int index)
    {
        m_targetItemIndex = index;

        // Stopping by name first means only one easing coroutine moves the content at a time.
        StopCoroutine("scrollToAnimate");
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine("scrollToAnimate");
        }
    }

    public void ScrollToForce(int index)
    {

        m_targetItemIndex = index;
        var itemIndex = m_targetItemIndex;

        Vector3 start = scrollRect.ContentCurrentPosition;
        // Row index 3 with cellHeight 100 and lpRivision 1 gives y = 300 - 100 = 200.
        Vector3 lp = Vector2.up * itemIndex * cellHeight;
        lp.y -= cellHeight * lpRivision;

        scrollRect.SetPosition(start + (lp - start));
    }



    IEnumerator scrollToAnimate()
    {
        var itemIndex = m_targetItemIndex;
        float timer = 0f;

        Vector3 start = scrollRect.ContentCurrentPosition;
        Vector3 lp = Vector2.up * itemIndex * cellHeight;
        lp.y -= cellHeight * lpRivision;

        while (timer <= 1f)
        {
            // Advancing 3 per scaled second, the ease takes about a third of a second at time
            // scale 1.
            timer += Time.deltaTime * GameManager.timeScale * 3f;

            scrollRect.SetPosition(start + (lp - start) * Mathfx.Sinerp(0, 1f, timer));

            yield return null;
        }
    }

    void Magnet()
    {
        scrollRect.velocity = Vector2.zero;
        ScrollTo(idx);
    }

    public void OnEndDrag()
    {
        m_isDragging = false;
        Magnet();
        m_isMagnetEnable = false;
    }

    public void OnPointerUp()
    {
        if (m_isDragging)
        {
            m_isDragging = false;
            m_isMagnetEnable = true;
        }
    }

    public void OnPointerDown()
    {
        m_isDragging = true;
		// Halting the ease stops it from moving the content under the user's drag.
		StopCoroutine("scrollToAnimate");
    }
}
