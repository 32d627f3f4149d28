/*
 * Invisible spawn point that releases queued characters one at a time, each more than 0.5 seconds
 * of scaled game time after the last. Every instance registers itself in a shared static list on
 * Awake so that the static Init can reach all of them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Spawner : ObjectBase
{
    private float timer;

    public Queue<Character.TYPE> SpawnQueue = new Queue<Character.TYPE>();
    public SpawnerData SpawnData;

    private static List<Spawner> _instanceList = new List<Spawner>();

    public static void Init()
    {
        int InstanceCount = _instanceList.Count;

        for (int i = 0; i < InstanceCount; i++)
        {
            _instanceList[i].init();
        }
    }

    void Awake()
    {
        _instanceList.Add(this);

        if (GetComponent<Renderer>() != null)
        {
            GetComponent<Renderer>().enabled = false;
        }
    }

    void init()
    {

    }

    void Update()
    {
        if (GameManager.isPause) return;

        // The timer keeps running while the queue is empty, so a character queued after an idle
        // spell appears on the next unpaused frame.
        timer += Time.deltaTime * GameManager.timeScale;
        if (SpawnQueue.Count > 0)
        {
            if (timer > 0.5f)
            {
                GameManager.instance.InCougherCount();

                if (StageManager.instance.CurrentStageType == StageManager.StageType.SCROLL_RESCUE)
                {
                    Vector2 cameraTopRight = CameraFollow.instance.targetCamera.ViewportToWorldPoint(new Vector2(1, 1));

                    // In scroll-rescue stages, once the camera's right edge has passed the
                    // spawner, the spawner is moved 1 unit beyond that edge, so characters appear
                    // just outside the view.
                    if(cameraTopRight.x > cachedTransform.position.x)
                    {
                        Vector2 newPos = cachedTransform.position;
                        newPos.x = cameraTopRight.x + 1;
                        cachedTransform.position = newPos;
                    }
                }

                CharacterManager.instance.CreateCharacter(SpawnQueue.Dequeue(), cachedTransform.position);
                timer = 0;
            }
        }
    }

}
