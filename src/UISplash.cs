/*
 * Splash screen that loads build scene 1 in the background and holds its activation until
 * LoadScene sets the end flag. It plays its sound only when the bgm_state preference is 1, and it
 * picks the shown sprite from splashTimer.
 */
using UnityEngine;
using System.Collections;

public class UISplash : MonoBehaviour
{
	public float sceneLoadProgress;
	public float downLoadProgress;
	public string downloadStatus;
	public float fontProgress;
	private bool m_pushInitEnd;
	private bool m_animateEnd;
	private bool m_i18nLoadEnd;
	private bool m_fontLoaded;
	public AudioSource audioSource;
	public AudioClip acCalnotix;
	public SpriteRenderer spriteRenderer;
	public Sprite[] sprites;
	public float splashTimer;
	
	private IEnumerator LevelLoaderProcess()
	{
		AsyncOperation status = Application.LoadLevelAsync(1);
		// Holding activation keeps the loaded scene from replacing the splash before the flag is
		// set; Unity reports progress only up to 0.9 while activation is held.
		status.allowSceneActivation = false;
		while (!m_animateEnd)
		{
			sceneLoadProgress = status.progress;
			yield return null;
		}
		status.allowSceneActivation = true;
	}
		
	private void Start()
	{
		StartCoroutine(LevelLoaderProcess());
	}
	
	public void PlaySound()
	{
		audioSource.priority = 0;
		if (PlayerPrefs.GetInt("bgm_state", 1) == 1)
		{
			audioSource.Play();
		}
	}
	
	private void LoadScene()
	{
		m_animateEnd = true;
	}
	
	private void Awake()
	{
		Application.targetFrameRate = 60;
		audioSource.clip = acCalnotix;
	}
	
	private void Update()
	{
		spriteRenderer.sprite = sprites[(int) (Mathf.Max(0f, splashTimer * (float) sprites.Length - 1f))];
	}
}
