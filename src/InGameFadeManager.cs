/*
 * Each method starts a named clip on the Animation component cached in Awake: FadeOut plays
 * "FadeIn", and FadeIn plays "FadeOut".
 */
using UnityEngine;

public class InGameFadeManager : Singleton<InGameFadeManager> {
    private Animation _animation;

	// Use this for initialization
	void Awake () {
        _animation = GetComponent<Animation>();
	}
	
	public void FadeOut()
    {
        _animation.Play("FadeIn");
    }

    public void FadeIn()
    {
        _animation.Play("FadeOut");
    }
}
