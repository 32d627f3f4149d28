/*
 * Pooled cough effect: enabling it replays its particles, resets the timer and adds it to a static
 * list exposed by GetCoughs; disabling removes it. After Duration seconds of unpaused, time-scaled
 * time it recycles itself under its object name.
 */
using System.Collections.Generic;
using UnityEngine;

public class Cough : ObjectBase
{
  private static List<Cough> _instanceList = new List<Cough>();
  private Vector2 position;
  public float Duration = 1f;
  private float timer;
  
  private ParticleSystem _particleSystem;

  private void Awake()
  {
    this._particleSystem = this.cachedTransform.GetChild(0).GetChild(0).GetComponent<ParticleSystem>();
  }

  private void OnEnable()
  {
    this._particleSystem.Play();
    this.timer = 0.0f;
    Cough._instanceList.Add(this);
  }

  private void OnDisable()
  {
    Cough._instanceList.Remove(this);
  }

  private void Update()
  {
    if (GameManager.isPause)
      return;
    this.timer += Time.deltaTime * GameManager.timeScale;
    if (this.timer < this.Duration)
      return;
    ObjectPool.Recycle(this.name, this.gameObject);
  }

  public static List<Cough> GetCoughs()
  {
    // Returns the live list, not a copy.
    return Cough._instanceList;
  }
}
