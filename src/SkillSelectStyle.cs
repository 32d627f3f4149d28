using UnityEngine;
using UnityEngine.UI;

public class SkillSelectStyle : MonoBehaviour 
{

	public Image buttonImage; 		// UI 버튼 이미지
	public Sprite[] buttonSprites; 	// UI 버튼 스프라이트 (활성, 비활성)

	public Sprite[] skillSprites; // 스킬 스프라이트
	public SkillSelectItem[] skillButton; // 스킬 선택버튼


	// 스타일 선택 기능
	public void SelectStyle(int idx)
	{
		
		// The choice is kept both in memory for this session and in NSPlayerPrefs under
		// "PlayerSelectedStyle" so it persists between launches.
		Singleton<StatManager>.instance.currentSkillStyle = idx;	// 스타일 번호 (StatManager의 변수)
		NSPlayerPrefs.SetInt("PlayerSelectedStyle", idx); 			// 스타일 번호 (Player Pref변수)

		// Clears the highlight on every style button except idx. The check reads the value just
		// saved, so it always equals idx.
		for (int i = 0; i < Singleton<GameManager>.instance.WindowOutGame.HeroStyleList.Length; i++)
		{
			if (NSPlayerPrefs.GetInt("PlayerSelectedStyle", 0) != i)
			{
				// 스타일 선택버튼의 선택 효과를 제거
				Singleton<GameManager>.instance.WindowOutGame.HeroStyleList[i].UnSelectStyle();
			}
		}
		// 선택한 스타일 버튼을 활성화 상태 이미지로 설정
		buttonImage.sprite = buttonSprites[1];
		// The skill list is scrolled back to the start before it is redrawn for the new style.
		UIWindowOutgame.Instance.HeroSkillContents.scrollRect.SetPosition(Vector2.zero);
		UIWindowOutgame.Instance.HeroSkillContents.DrawContents();
	}

	// 스타일 선택버튼의 선택 효과를 제거
	public void UnSelectStyle()
	{
		// Index 0 is the inactive sprite and index 1 the active one.
		buttonImage.sprite = buttonSprites[0];
	}

}
