using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIStageProgress : ObjectBase
{
	public Slider ProgressSlider;
	public Transform ArrowTrans;

	private Transform playerTrans;
	private Stage curStage;
	private float stageMax;
	private float stageMin;





	public void Init()
	{
		// This needs the player and the current stage to exist already.
		playerTrans = Singleton<CharacterManager>.instance.Player.cachedTransform;
		curStage = Singleton<StageManager>.instance.CurrentStage;
		stageMax = curStage.EscapePointInfo.cachedTransform.position.x;
		stageMin = curStage.stageData.MinPos.x;
		// Resets the arrow to its rest height before the bob animation starts.
		ArrowTrans.localPosition = Vector3.up * 20f;
		SetArrowAnimation();
	}


	private void Update()
	{
		if (playerTrans != null)
		{
			// The bar stops updating once the stage has ended.
			if (!curStage.StageEnd)
			{
				RefreshProgress();
			}
		}
	}

	private void RefreshProgress()
	{
		var curX = playerTrans.position.x;
		// Progress is the player's way from the stage start to the escape point, e.g. 50 of 200
		// gives 0.25. The slider keeps the value within its own range.
		var value = (curX - stageMin) / (stageMax - stageMin);
		ProgressSlider.value = value;
	}



	private void SetArrowAnimation()
	{
		ArrowTrans.localPosition = Vector3.up * 20f;
		// Killing any earlier tween stops repeated Init calls from stacking loops. The arrow then
		// bobs between 20 and 22 forever.
		ArrowTrans.DOKill();
		ArrowTrans.DOLocalMove(Vector2.up * 22f, 0.3f).SetLoops(-1, LoopType.Yoyo);
	}

}
