using System.Collections.Generic;
using UnityEngine;

/// <summary>
///     위치 기반 쿼드트리입니다.
/// A node keeps up to maxObjectsPerNode objects, then splits into four quarters and hands each
/// object to the quarter holding its position. Objects outside the bounds stay in the root, so
/// nothing inserted is ever lost.
/// </summary>
public class QuadTree<T> where T : IQuadTreeObject
{
    // Stops splitting when many objects share one spot.
    private const int MAX_DEPTH = 8;

    private int m_maxObjectsPerNode;
    private Rect m_bounds;
    private int m_depth;
    private List<T> m_objects = new List<T>();
    private QuadTree<T>[] m_nodes;

    public QuadTree(int maxObjectsPerNode, Rect bounds) : this(maxObjectsPerNode, bounds, 0)
    {
    }

    private QuadTree(int maxObjectsPerNode, Rect bounds, int depth)
    {
        m_maxObjectsPerNode = maxObjectsPerNode;
        m_bounds = bounds;
        m_depth = depth;
    }

    public void Insert(T obj)
    {
        if (m_nodes != null)
        {
            int index = getIndex(obj.GetPosition());
            if (index >= 0)
            {
                m_nodes[index].Insert(obj);
                return;
            }
        }

        m_objects.Add(obj);

        if (m_nodes == null && m_objects.Count > m_maxObjectsPerNode && m_depth < MAX_DEPTH)
        {
            split();
        }
    }

    public void Clear()
    {
        m_objects.Clear();
        m_nodes = null;
    }

    /// <summary>
    /// A new list each call. By default only objects whose position lies in area; with
    /// wholeQuads, every object of each node that touches area.
    /// </summary>
    public List<T> RetrieveObjectsInArea(Rect area, bool wholeQuads = false)
    {
        List<T> result = new List<T>();
        retrieve(area, wholeQuads, result);
        return result;
    }

    public void DrawDebug()
    {
        Vector2 a = new Vector2(m_bounds.xMin, m_bounds.yMin);
        Vector2 b = new Vector2(m_bounds.xMax, m_bounds.yMin);
        Vector2 c = new Vector2(m_bounds.xMax, m_bounds.yMax);
        Vector2 d = new Vector2(m_bounds.xMin, m_bounds.yMax);
        Debug.DrawLine(a, b, Color.white);
        Debug.DrawLine(b, c, Color.white);
        Debug.DrawLine(c, d, Color.white);
        Debug.DrawLine(d, a, Color.white);

        if (m_nodes != null)
        {
            for (int i = 0; i < m_nodes.Length; i++)
            {
                m_nodes[i].DrawDebug();
            }
        }
    }

    private void split()
    {
        float w = m_bounds.width * 0.5f;
        float h = m_bounds.height * 0.5f;
        float x = m_bounds.xMin;
        float y = m_bounds.yMin;

        // Order matches getIndex: bottom-left, bottom-right, top-left, top-right.
        m_nodes = new QuadTree<T>[4];
        m_nodes[0] = new QuadTree<T>(m_maxObjectsPerNode, new Rect(x, y, w, h), m_depth + 1);
        m_nodes[1] = new QuadTree<T>(m_maxObjectsPerNode, new Rect(x + w, y, w, h), m_depth + 1);
        m_nodes[2] = new QuadTree<T>(m_maxObjectsPerNode, new Rect(x, y + h, w, h), m_depth + 1);
        m_nodes[3] = new QuadTree<T>(m_maxObjectsPerNode, new Rect(x + w, y + h, w, h), m_depth + 1);

        List<T> objects = m_objects;
        m_objects = new List<T>();
        for (int i = 0; i < objects.Count; i++)
        {
            Insert(objects[i]);
        }
    }

    /// <summary>
    /// Quarter holding position, or -1 when it is outside this node.
    /// </summary>
    private int getIndex(Vector2 position)
    {
        if (position.x < m_bounds.xMin || position.x > m_bounds.xMax || position.y < m_bounds.yMin || position.y > m_bounds.yMax)
        {
            return -1;
        }

        int index = position.x >= m_bounds.center.x ? 1 : 0;
        if (position.y >= m_bounds.center.y) index += 2;
        return index;
    }

    private void retrieve(Rect area, bool wholeQuads, List<T> result)
    {
        bool touches = overlaps(m_bounds, area);
        for (int i = 0; i < m_objects.Count; i++)
        {
            if (wholeQuads ? touches : area.Contains(m_objects[i].GetPosition()))
            {
                result.Add(m_objects[i]);
            }
        }

        if (m_nodes != null)
        {
            for (int i = 0; i < m_nodes.Length; i++)
            {
                if (overlaps(m_nodes[i].m_bounds, area))
                {
                    m_nodes[i].retrieve(area, wholeQuads, result);
                }
            }
        }
    }

    private static bool overlaps(Rect a, Rect b)
    {
        return a.xMin <= b.xMax && b.xMin <= a.xMax && a.yMin <= b.yMax && b.yMin <= a.yMax;
    }
}
