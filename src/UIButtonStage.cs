/*
 * Stage-select button that works out its global stage number from the saved theme and its own
 * object name. It styles itself as cleared, next or locked. A tap either moves the stage-select
 * window's marker onto it or, when it is already selected, starts that stage.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIButtonStage : MonoBehaviour
{
	private int m_stageNum;

	public Image ImageStageButton;
	public Sprite[] SpriteStage;

	public Graphic GfxStage;
	public Graphic GfxNum;

	public GameObject CuredObject;

	public void Reload()
	{
		// Selected_Theme is 1-based with a default of 1. themeIndex is the zero-based theme.
		int themeIndex = NSPlayerPrefs.GetInt("Selected_Theme", 1) - 1;
		// The object name must contain "_N". The global stage number is themeIndex*10+N, e.g.
		// theme 2 with "Stage_3" gives 13.
		this.m_stageNum = themeIndex * 10 + int.Parse(base.name.Split(new char[] { '_' })[1]);
		// Stages up to this value show as cleared, and the one right after shows as the next
		// stage; e.g. stage 6 is next, stage 3 is cleared, and stage 7 is locked with its button
		// disabled.
		int maxTmpProgress = 5;
		if (maxTmpProgress + 1 == this.m_stageNum)
		{
			ImageStageButton.sprite = SpriteStage[0];
			CuredObject.SetActive(false);
			GfxNum.color = Color.white;
			GfxStage.color = Color.white;
			GfxNum.GetComponent<Shadow>().effectColor = Color.black;
			GfxStage.GetComponent<Shadow>().effectColor = Color.black;
			GetComponent<Button>().enabled = true;
		}
		else if (maxTmpProgress >= this.m_stageNum)
		{
			ImageStageButton.sprite = SpriteStage[2];
			CuredObject.SetActive(true);
			GfxNum.color = Color.white;
			GfxStage.color = Color.white;
			GfxNum.GetComponent<Shadow>().effectColor = Color.black;
			GfxStage.GetComponent<Shadow>().effectColor = Color.black;
			GetComponent<Button>().enabled = true;
		}
		else
		{
			ImageStageButton.sprite = SpriteStage[1];
			CuredObject.SetActive(false);
			GfxNum.color = new Color(0.2941f, 0.1647f, 0.2549f);
			GfxStage.color = new Color(0.2941f, 0.1647f, 0.2549f);
			GfxNum.GetComponent<Shadow>().effectColor = new Color(0.6784f, 0.3924f, 0.4823f);
			GfxStage.GetComponent<Shadow>().effectColor = new Color(0.6784f, 0.3924f, 0.4823f);
			GetComponent<Button>().enabled = false;
		}
	}


	public void OnSelectStage()
	{
		UIWindowStageSelect stageSelect = (UIWindowStageSelect)UIWindow.Get("StageSelect UI");
		// A second tap on the stage that is already selected starts it; a first tap only selects
		// it.
		if (stageSelect.selectedStage == m_stageNum)
		{
			// Current_Stage is saved zero-based, so stage 13 stores 12.
			NSPlayerPrefs.SetInt("Current_Stage", m_stageNum - 1);
			Singleton<GameManager>.instance.GameStart(m_stageNum);
		}
		else
		{
			int themeIndex = NSPlayerPrefs.GetInt("Selected_Theme", 1) - 1;
			// The list index is the stage's place within its theme, e.g. stage 13 in theme 2 gives
			// 13 - 10 - 1 = 2.
			stageSelect.TargetStage.SetParent(stageSelect.StageButtonList[m_stageNum - themeIndex * 10 - 1].transform);
			stageSelect.TargetStage.localScale = Vector3.one;
			stageSelect.TargetStage.anchoredPosition = new Vector2(-1, 35f);
			stageSelect.selectedStage = m_stageNum;
			stageSelect.RefreshPreview();
		}
	}



}
