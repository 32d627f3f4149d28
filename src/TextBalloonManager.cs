/*
 * Shows short text balloons from a pool of 100 created in Awake, spawning each with this manager's
 * transform and passing text, target, offset and lifetime to TextBalloon.Init. At most five
 * ordinary balloons are tracked at once. Forced balloons bypass that limit and are never tracked.
 */
using UnityEngine;
using System.Collections.Generic;

public class TextBalloonManager : Singleton<TextBalloonManager>
{
    private Transform _cachedTransform;

    private List<GameObject> m_balloonObjects;

    #region MB methods
    private void Awake()
    {
        m_balloonObjects = new List<GameObject>();

        ObjectPool.CreatePool(Resources.Load<GameObject>("Prefabs/@TextBalloon"), 100, "@TextBalloon");

        _cachedTransform = transform;
    }

    /// <summary>
    /// Remove does nothing for an untracked object such as a forced balloon. This is the only place
    /// a tracked slot is freed.
    /// </summary>
    public void recycleBalloon(GameObject targetObject)
    {
        m_balloonObjects.Remove(targetObject);
        ObjectPool.Recycle("@TextBalloon", targetObject);
    }

    public void CreateBalloon(string text, Transform target, float life = 2.0f, bool forceCreate = false)
    {
        CreateBalloon(text, target, new Vector2(0.0f, 2.5f), life, forceCreate);
    }

    public void CreateBalloon(string text, Transform target, Vector2 offset, float life = 2.0f, bool forceCreate = false)
    {
        if ((m_balloonObjects.Count < 5 || forceCreate))
        {
            GameObject obj = ObjectPool.Spawn("@TextBalloon", Vector3.zero, _cachedTransform);

            TextBalloon balloon = obj.GetComponent<TextBalloon>();
            balloon.Init(text, target, offset, life);

            if (!forceCreate)
                m_balloonObjects.Add(balloon.cachedGameObject);
        }
    }
    #endregion // MB methods
}
