/*
 * Moves one shared object each frame, either onto a target transform or onto the spot where that
 * target stood when setting was called. currentType can be changed at any time and takes effect on
 * the next frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FollowUItoRenderer : Singleton<FollowUItoRenderer>
{
    public enum FollowType
    {
        Follow,
        Stay
    }

    public Transform targetTransform;

    Transform cachedTransform;

    Vector3 startPos;

    public FollowType currentType;

    void Awake()
    {
        if (cachedTransform == null)
        {
            cachedTransform = transform;
        }
    }

    public void setting(Transform target)
    {
        targetTransform = target;
        startPos = targetTransform.position;
        // The loop is stopped by name before it starts again, so repeated setting calls leave a
        // single loop running and do not add extra ones.
        StopCoroutine("update");
        StartCoroutine("update");
    }

    IEnumerator update()
    {
        while (true)
        {
            switch (currentType)
            {
                case FollowType.Follow:
                    cachedTransform.position = targetTransform.position;
                    break;
                case FollowType.Stay:
                    // Stay uses the position captured in setting, not the target's current one, so
                    // the object keeps still while the target moves.
                    cachedTransform.position = startPos;
                    break;
            }
            yield return null;
        }
    }
}
