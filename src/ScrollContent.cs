using System.Collections.Generic;
using UnityEngine;

/// <summary>
///     재사용 셀 기반의 세로 스크롤 리스트입니다.
/// Only as many cells as fit in the view (plus one) exist; they sit under scrollRect.content, one
/// every cellHeight downward, and are drawn again with OnDraw(idx) when the rows in view change.
/// Cells are the ScrollCells already under the content, then copies of cellPrefab (or of the
/// first cell) when more are needed.
/// </summary>
public class ScrollContent : MonoBehaviour
{
    #region public - Variable
    public NSScrollRect scrollRect;
    public ScrollCell cellPrefab;
    public float cellHeight = 100f;
    public bool isReady;
    #endregion

    #region private - Variable
    protected List<ScrollCell> m_cells;
    private int m_firstIndex = -1;
    private Vector2 m_cellOrigin;
    #endregion

    #region property
    public virtual int itemCount
    {
        get { return 0; }
    }
    #endregion

    #region public - Function
    /// <summary>
    /// Call after the items changed: cells are made or hidden for the new count and all redrawn.
    /// </summary>
    public void notifyDataSetChanged()
    {
        makeCells();
        DrawContents();
    }

    /// <summary>
    /// Redraws every cell in view with OnDraw, after switching it on. Before the first
    /// notifyDataSetChanged there are no cells and nothing is drawn.
    /// </summary>
    public void DrawContents()
    {
        if (m_cells == null)
        {
            return;
        }
        makeCells();

        m_firstIndex = firstIndex();
        for (int i = 0; i < m_cells.Count; i++)
        {
            ScrollCell cell = m_cells[i];
            int index = m_firstIndex + i;
            if (index < itemCount)
            {
                cell.gameObject.SetActive(true);
                RectTransform rt = cell.transform as RectTransform;
                if (rt != null)
                {
                    rt.anchoredPosition = new Vector2(m_cellOrigin.x, m_cellOrigin.y - index * cellHeight);
                }
                cell.OnDraw(index);
            }
            else
            {
                cell.gameObject.SetActive(false);
            }
        }
    }
    #endregion

    #region private - Function
    protected virtual void Update()
    {
        if (m_cells != null && firstIndex() != m_firstIndex)
        {
            DrawContents();
        }
    }

    /// <summary>
    /// Rows that fit in the view of the scroll rect, plus one, capped at itemCount.
    /// </summary>
    int cellCount()
    {
        RectTransform view = scrollRect.transform as RectTransform;
        if (view == null || cellHeight <= 0f || view.sizeDelta.y <= 0f)
        {
            return itemCount;
        }
        return Mathf.Min(itemCount, Mathf.CeilToInt(view.sizeDelta.y / cellHeight) + 1);
    }

    int firstIndex()
    {
        int first = cellHeight > 0f ? Mathf.FloorToInt(scrollRect.ContentCurrentPosition.y / cellHeight) : 0;
        return Mathf.Clamp(first, 0, Mathf.Max(0, itemCount - m_cells.Count));
    }

    void makeCells()
    {
        Transform content = scrollRect.content != null ? scrollRect.content : scrollRect.transform;
        if (m_cells == null)
        {
            m_cells = new List<ScrollCell>();
            for (int i = 0; i < content.childCount; i++)
            {
                ScrollCell cell = content.GetChild(i).GetComponent<ScrollCell>();
                if (cell != null) m_cells.Add(cell);
            }

            ScrollCell first = m_cells.Count > 0 ? m_cells[0] : cellPrefab;
            RectTransform rt = first != null ? first.transform as RectTransform : null;
            if (rt != null) m_cellOrigin = rt.anchoredPosition;
        }

        int count = cellCount();
        while (m_cells.Count < count)
        {
            ScrollCell template = cellPrefab != null ? cellPrefab : m_cells[0];
            ScrollCell cell = Instantiate(template.gameObject).GetComponent<ScrollCell>();
            cell.transform.SetParent(content, false);
            m_cells.Add(cell);
        }
    }
    #endregion
}
