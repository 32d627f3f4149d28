/*
 * Applies localized text and language-specific font sizes and positions to UI labels. Enabled
 * labels register in a static list and set their text at once. When the game language differs from
 * the last applied one, NotifyAll renotifies every registered label; it then always raises
 * OnNotifyLanguageChanged. The static Set methods scale the size and, for Text, lift the label by
 * a fraction of the font size, always starting from values cached the first time each component is
 * seen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UII18NLabel : MonoBehaviour
{
	/// <summary>
	/// Starting with an empty handler keeps the invoke in NotifyAll from hitting null, even when
	/// every subscriber has removed itself.
	/// </summary>
	public static Action OnNotifyLanguageChanged = () => { };

	public static List<UII18NLabel> labels = new List<UII18NLabel>();

	/// <summary>
	/// Original size and position are cached per component so repeated calls scale from the
	/// original: a size of 30 becomes 25 in Italian each time, not 25 and then 21.
	/// </summary>
	private static Dictionary<Text, int> m_defaultSizes4Text = new Dictionary<Text, int>();
	private static Dictionary<Text, RectTransform> m_text2RectTransform = new Dictionary<Text, RectTransform>();
	private static Dictionary<Text, Vector3> m_defaultPosition4Text = new Dictionary<Text, Vector3>();
	private static Dictionary<TextMesh, int> m_defaultSizes = new Dictionary<TextMesh, int>();

	private static I18NLanguage appliedLanguage = I18NLanguage.None;


	public Text label;
	public bool isResizeFont = true;

	public bool isTitle;
	public string id;

	/// <summary>
	/// Per-language size override indexed by the I18NLanguage value; a 0 entry is filled with the
	/// label's size the first time that language is applied.
	/// </summary>
	public int[] fontSize = new int[11];
	public bool isUseFontSizeSetter;

	/// <summary>
	/// -1 leaves the label's own size and Y position as the cached defaults.
	/// </summary>
	public int prefabPresetFontSize = -1;
	public int prefabPresetPositionY = -1;

	int defaultFontSize;

	Transform m_cachedTransform;

	void Awake()
	{
		// To avoid some guys who use a prefab before update
		if (id == "301")
		{
			id = "302";
		}
	}

	void OnEnable()
	{
		if (!labels.Contains(this))
		{
			labels.Add(this);
		}
		Notify();
	}

	void OnDisable()
	{
		if (labels.Contains(this))
		{
			labels.Remove(this);
		}
	}
	void Notify()
	{
		Set(label, isTitle, prefabPresetFontSize, prefabPresetPositionY, isResizeFont).text = I18NTexts.Get(id);
		// Read after Set, so this is the already language-scaled size.
		defaultFontSize = label.fontSize;


		if (id == "2003" || id == "2004") // 디스코드 버튼 아이디
		{
			// Uses appliedLanguage, which only NotifyAll updates, not the language GameManager
			// reports now.
			if (appliedLanguage == I18NLanguage.Korean)
			{
				Vector3 localPosition = transform.localPosition;
				localPosition.x = 0;

				transform.localPosition = localPosition;
			}
			else
			{
				Vector3 localPosition = transform.localPosition;
				localPosition.x = 0.05f;

				transform.localPosition = localPosition;
			}
		}


		if (isUseFontSizeSetter)
		{
			if (fontSize[(int)appliedLanguage] == 0)
			{
				fontSize[(int)appliedLanguage] = defaultFontSize;
			}
			label.fontSize = fontSize[(int)appliedLanguage];
		}
	}

	// Power Up Pop 스케일 문제로 인해 리노티파이 함수 추가
	public void ReNotify(string _id)
	{
		id = _id;
		// Unlike Notify, this skips the X adjustment and the per-language size override.
		Set(label, isTitle, prefabPresetFontSize, prefabPresetPositionY, isResizeFont).text = I18NTexts.Get(id);
	}

	public static Text Set(Text label, bool isTitle = false, int presetFontSize = -1, int presetPositionY = -1, bool isResizeFont = true, bool isReposition = true)
	{
		int defaultFontSize;
		Vector3 defaultPosition;
		RectTransform rt;
		if (m_defaultSizes4Text.ContainsKey(label))
		{
			defaultFontSize = m_defaultSizes4Text[label];
			defaultPosition = m_defaultPosition4Text[label];
			rt = m_text2RectTransform[label];
		}
		else
		{
			rt = label.GetComponent<RectTransform>();
			if (presetFontSize == -1)
			{
				defaultFontSize = label.fontSize;
			}
			else
			{
				defaultFontSize = presetFontSize;
			}
			defaultPosition = rt.anchoredPosition;
			if (presetPositionY != -1)
			{
				defaultPosition.y = presetPositionY;
			}
			m_defaultSizes4Text.Add(label, defaultFontSize);
			m_defaultPosition4Text.Add(label, defaultPosition);
			m_text2RectTransform.Add(label, rt);
		}

		label.Rebuild(CanvasUpdate.PreRender);

		switch (Singleton<GameManager>.instance.getLanguage())
		{
			case I18NLanguage.Italian:
				{
					if (isResizeFont)
					{
						label.fontSize = (int)(defaultFontSize * 0.86f);
					}
					if (isReposition)
					{
						float unitsPerPixel = 1f / label.pixelsPerUnit;
						// The lift uses the resized size: size 25 at 1 pixel per unit moves the
						// label up by about 2.96.
						rt.anchoredPosition = (defaultPosition + Vector3.up * (0.118382f * label.fontSize * unitsPerPixel));
					}
				}
				break;
			case I18NLanguage.Korean:
				{
					if (isResizeFont)
					{
						label.fontSize = (int)(defaultFontSize * 0.83f);
					}
					if (isReposition)
					{
						float unitsPerPixel = 1f / label.pixelsPerUnit;
						rt.anchoredPosition = (defaultPosition + Vector3.up * (0.115382f * label.fontSize * unitsPerPixel));
					}
				}
				break;
			default:
				{
					if (isResizeFont)
					{
						label.fontSize = defaultFontSize;
					}
					if (isReposition)
					{
						// Other languages restore the cached size and position.
						rt.anchoredPosition = (defaultPosition);
					}
				}
				break;
		}
		return label;
	}

	public static TextMesh Set(TextMesh label, bool isTitle = false)
	{
		int defaultFontSize;
		if (m_defaultSizes.ContainsKey(label))
		{
			defaultFontSize = m_defaultSizes[label];
		}
		else
		{
			defaultFontSize = label.fontSize;
			m_defaultSizes.Add(label, defaultFontSize);
		}

		//TextMesh는 Material 공유 버그가 있음
		var material = label.GetComponent<Renderer>().material;
		// Reading Renderer.material above gives this renderer its own material instance, and its
		// texture is then pointed at the font's atlas.
		material.mainTexture = label.font.material.mainTexture;
		label.GetComponent<Renderer>().material = material;

		switch (Singleton<GameManager>.instance.getLanguage())
		{
			case I18NLanguage.Italian:
				{
					label.fontSize = (int)(defaultFontSize * 0.86f);
				}
				break;
			case I18NLanguage.Korean:
				{
					label.fontSize = (int)(defaultFontSize * 0.83f);
				}
				break;
			default:
				{
					label.fontSize = defaultFontSize;
				}
				break;
		}
		return label;
	}

	public static void NotifyAll()
	{
		var current = Singleton<GameManager>.instance.getLanguage();
		if (appliedLanguage != current)
		{
			appliedLanguage = current;
			for (int i = 0; i < labels.Count; ++i)
			{
				labels[i].Notify();
			}
		}
		OnNotifyLanguageChanged();
	}
}
