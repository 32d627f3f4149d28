/*
 * Keeps every registered collider in flat lists and rebuilds a quad tree from them, so area
 * queries can find nearby objects. TreeRefresh must run before anything else touches the tree.
 * Update then clears and refills the tree from allObjectList each frame and draws a small debug
 * circle at each object. RemoveObject and ObjectListClear also use the tree, so they need it built
 * too. GetCollisionList turns a centre and a size into a Rect for the tree query, and
 * CircleContains tests a point against an ellipse.
 */
using System.Collections.Generic;
using UnityEngine;

public class CollisionManager : Singleton<CollisionManager> {

	private QuadTree<IQuadTreeObject> stageQuadTree = null;
	/// <summary>
	/// Only allObjectList is inserted into the tree; the moving and static lists just record which
	/// insert method added an object.
	/// </summary>
	private List<IQuadTreeObject> allObjectList = new List<IQuadTreeObject>();
	private List<IQuadTreeObject> moveObjectList = new List<IQuadTreeObject>();
	private List<IQuadTreeObject> staticObjectList = new List<IQuadTreeObject>();

    public void TreeRefresh(int size, Rect bound)
    {
        if(stageQuadTree == null)
            stageQuadTree = new QuadTree<IQuadTreeObject>(size, bound);
        else
        {
            
            // Drops the old tree and forces a collection before building a new one with the given
            // size and bounds.
            stageQuadTree = null;
            System.GC.Collect();
            stageQuadTree = new QuadTree<IQuadTreeObject>(size, bound);
        }
        
    }

    public void InsertMoveObject(IQuadTreeObject obj)
    {
        moveObjectList.Add(obj);
        allObjectList.Add(obj);
    }

    public void InsertStaticObject(IQuadTreeObject obj)
    {
        staticObjectList.Add(obj);
        allObjectList.Add(obj);
    }

    public void RemoveObject(IQuadTreeObject obj)
    {
        // Removes the object from whichever lists hold it, then rebuilds the tree at once, so
        // queries made before the next Update no longer return it.
        if (moveObjectList.Contains(obj)) moveObjectList.Remove(obj);
        if (staticObjectList.Contains(obj)) staticObjectList.Remove(obj);
        if (allObjectList.Contains(obj)) allObjectList.Remove(obj);
        
        stageQuadTree.Clear();
        for (int i = 0; i < allObjectList.Count; i++)
        {
            stageQuadTree.Insert(allObjectList[i]);
        }
    }

    public void ObjectListClear()
    {
        moveObjectList.Clear();
        staticObjectList.Clear();
        allObjectList.Clear();
        stageQuadTree.Clear();
    }

    void Update()
    {
        if (stageQuadTree != null)
        {
            // The tree is rebuilt from scratch every frame, so positions that changed since the
            // last frame are picked up without any per-object update.
            stageQuadTree.Clear();
            
            for (int i = 0; i < allObjectList.Count; i++)
            {
                stageQuadTree.Insert(allObjectList[i]);
                Ellipse(allObjectList[i].GetColliderColor(), allObjectList[i].GetPosition(), 0.25f, 0.25f);
            }
        }
    }

	public List<IQuadTreeObject> GetCollisionList(IQuadTreeObject source, Vector2 boundSize) {
		// The rect is built at the origin and then moved: boundSize (4, 2) around (10, 5) spans x
		// 8 to 12 and y 4 to 6.
		Rect bound = new Rect(Vector2.zero, boundSize);
		bound.center = source.GetPosition();

		return stageQuadTree.RetrieveObjectsInArea(bound);
	}

	public List<IQuadTreeObject> GetCollisionList(Vector2 position, Vector2 boundSize, bool GetQuad = false) {
		Rect bound = new Rect(Vector2.zero, boundSize);
		bound.center = position;

		return stageQuadTree.RetrieveObjectsInArea(bound, GetQuad);
	}
	
	void OnDrawGizmos() {
		if(stageQuadTree != null) {
			stageQuadTree.DrawDebug();
		}
	}

    public void Ellipse(Color color, Vector2 position, float x, float y)
    {
        int segments = 50;

        Quaternion rotation = Quaternion.Euler(0, 0, 0);
        Vector2 prevPoint = Vector2.zero;
        Vector2 thisPoint;
        float angle = 0f;

        // Steps the angle by 2π/50 and joins each sample to the one before it; the first sample
        // only seeds prevPoint. Each line lasts for one frame's deltaTime.
        while (angle < (Mathf.PI * 2f))
        {
            thisPoint = new Vector2((x * Mathf.Cos(angle)), y * Mathf.Sin(angle));
            thisPoint = rotation * thisPoint;
            if (angle > 0)
            {
                Debug.DrawLine(position + prevPoint, position + thisPoint, color, Time.deltaTime);
            }

            prevPoint = thisPoint;
            angle += (Mathf.PI * 2f) / segments;
        }
    }

    public bool CircleContains(float x, float y, Vector2 position, Vector2 target)
    {

        Ellipse(Color.blue, position, x, y);
        Ellipse(Color.black, target, 0.15f, 0.15f);

        if (x <= 0 || y <= 0) 
        {
            return false;
        }

        Vector2 offset = new Vector2(target.x - position.x, target.y - position.y);
        // Ellipse test: with radii x = 2, y = 1 and offset (1, 0.5), value is 1/4 + 0.25/1 = 0.5,
        // so the target is inside. Non-positive radii already returned false, before any division
        // by zero.
        float value = ((offset.x * offset.x) / (x * x)) + ((offset.y * offset.y) / (y * y));
        return value <= 1;
    }
}
