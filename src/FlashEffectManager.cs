/*
 * Plays the Flash clip on the Animation component that Awake caches.
 */
using UnityEngine;

public class FlashEffectManager : Singleton<FlashEffectManager> {
    private Animation _animation;

	// Use this for initialization
	void Awake () {
        _animation = GetComponent<Animation>();
	}
	
	public void Flash()
    {
        _animation.Play("Flash");
    }
}
