/*
 * Game-over popup offering resume, retry or return to the main menu; each choice acts and then
 * closes the window.
 */
using UnityEngine;

public class UIWindowGameOver : UIWindow
{
	


	public override void Awake()
	{
		base.Awake();
	}
	

	public void resome()	// 이어하기
	{
		GameManager.isPause = false;
		close();
	}

	public void retry()		// 다시하기
	{
		// Retry tears down the stage, the player, the collision list and the game state before
		// restarting the same stage number.
		Singleton<StageManager>.instance.CurrentStage.ClearStage(false);
		Singleton<CharacterManager>.instance.Player.OnRemove();
		Singleton<CollisionManager>.instance.ObjectListClear();
		Singleton<GameManager>.instance.ClearGame();
		Singleton<GameManager>.instance.GameStart(Singleton<GameManager>.instance.currentStageNumber);
		close();
	}

	public void menu()	// 메인화면 돌아가기
	{
		Singleton<GameManager>.instance.MainMenu();
		close();
	}

}
