/*
 * Pooled effect that returns itself to the pool duration seconds after each enable, through a
 * coroutine restarted on every enable. A callback set with a zero time runs right after that
 * recycle; with a positive time, Update runs it once callTime of time-scaled play has passed.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;

public class EffectAutoRecycle : ObjectBase
{
  public float duration;

  private UnityAction callback;

  private GameObject targetObject;

  private float callTime;

  private float deltaTime;

  private void OnEnable()
  {
    // Stopping first keeps a re-enabled object from running two recycle timers.
    this.StopAllCoroutines();
    this.StartCoroutine("recycleUpdate");
  }

  public void SetCallback(UnityAction action, GameObject target, float time = 0.0f)
  {
    this.callback = action;
    this.targetObject = target;
    this.callTime = time;
    this.deltaTime = 0.0f;
  }

  private void Update()
  {
    if (Mathf.Approximately(this.callTime, 0.0f) || this.targetObject == null)
      return;
    if (this.deltaTime >= this.callTime)
    {
      // Setting deltaTime to -2 makes the callback fire once; later frames return at the -1 check
      // until SetCallback arms it again.
      this.deltaTime = -2f;
      this.callback.Invoke();
    }
    else
    {
      if (this.deltaTime <= -1f)
        return;
      this.deltaTime += Time.deltaTime * GameManager.timeScale;
    }
  }

  private IEnumerator recycleUpdate()
  {
    while (true)
    {
      // WaitForSeconds follows Unity's time, not GameManager.timeScale or its pause.
      yield return new WaitForSeconds(this.duration);
      ObjectPool.Recycle(this.name, this.cachedGameObject);
      if (this.callback != null && this.targetObject != null && Mathf.Approximately(this.callTime, 0.0f))
        this.callback.Invoke();
      break;
    }
  }
}
