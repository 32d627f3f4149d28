/*
 * Supplies the game font and runs a per-language font download with progress reports. A hidden
 * helper object is created on first use to host the download coroutine, since static methods
 * cannot run coroutines themselves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.UI;


public class FontHelper : MonoBehaviour
{
	private static Font fontTitle = null;
	private static Font fontText;
	private static I18NLanguage currentLanguage;

	private AssetBundle assetBundle;
	private static FontHelper m_instance;

	public static Font Get(bool title = false)
	{
		if(fontTitle == null || fontText == null)
		{
			// Both fields get the same loaded font, so title and body text share one face. A later
			// Load for English nulls both fields, and the next Get loads the font again.
			fontText = fontTitle = Resources.Load<Font>("Fonts/upheavtt");
		}

		return title ? fontTitle : fontText;
	}

	private static FontHelper Instance
	{
		get
		{
			if(m_instance == null)
			{
				// Created on demand and kept across scene loads, so a download in progress
				// survives a scene change.
				m_instance = new GameObject("FontHelper").AddComponent<FontHelper>();

				DontDestroyOnLoad(m_instance);
			}

			return m_instance;
		}
	}

	public static void Load(I18NLanguage language, System.Action<bool, float> callback)
	{
		Instance.StartCoroutine(Instance._load(language, callback));
	}

	/// <summary>
	/// Reports progress through callback(done, value). While downloading, value is progress times
	/// 0.9, so it stays below 0.9. At the end, 1 means success or nothing to do, -1 means the
	/// download reported an error, and -1.5 means it stalled.
	/// </summary>
	IEnumerator _load(I18NLanguage language, System.Action<bool, float> callback)
	{
		if(language == I18NLanguage.English)
		{
			fontTitle = null;
			fontText = null;
			callback(true, 1);
			yield break;
		}

		if(currentLanguage != language)
		{
			// 캐쉬처리 테스트
			WWW www = WWW.LoadFromCacheOrDownload("http://dev.fonts.example:1080/Fonts/Android_" + language.ToString() + ".fnt",
				6);

			float prevProgress = 0f;
			float delayTime = 0f;
			while (!www.isDone)
			{
				// The stall timer grows only while progress is unchanged between frames and resets
				// on any change. After more than 3 seconds without movement the download is given
				// up.
				if(prevProgress == www.progress)
				{
					delayTime += Time.deltaTime;
				}
				else
				{
					delayTime = 0f;
				}
				prevProgress = www.progress;

				if(delayTime > 3f)
				{
					callback(true, -1.5f);
					yield break;
				}

				callback(false, www.progress * 0.9f);
				yield return null;
			}

			if (!string.IsNullOrEmpty(www.error))
			{
				callback(true, -1);
				yield break;
			}

			callback(true, 1);
		}
		else
		{
		 	callback(true, 1);
		}
	}
		
	void OnApplicationQuit()
	{
		// Passing true to Unload also unloads objects that were loaded from the bundle.
		if(assetBundle != null) assetBundle.Unload(true);
	}
}
