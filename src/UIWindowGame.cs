/*
 * In-game HUD window, reachable through a static instance set on Awake. initInGame runs per stage:
 * it resets the survivor and objective texts, the happiness graph and the alert, initializes the
 * progress bar, and shows the UI group for the stage type. Alert and boss warnings are DOTween
 * sequences, and the boss is queued on its spawner only when the warning ends. Once the window
 * opens, a coroutine samples the share of citizens in the bunker into GoodList for the graph.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using DG.Tweening.Core;

public class UIWindowGame : UIWindow
{
	/// <summary>
	/// Holds the most recently awakened window; Instance is null until then.
	/// </summary>
	private static UIWindowGame m_instance;
	public Text WaveCount;
	public Text survivorsCount;

	public Text AlertText;		// Stageprogress 바로 밑에 뜨는 Alert Text

	public Text WaveTimeText;

	/// <summary>
	/// Each point has x 0 and a y between 10 and 90, as long as the bunker count stays within the
	/// maximum.
	/// </summary>
	public List<Vector2> GoodList = new List<Vector2>();	// 행복도 추이 그래프 Vector
	private float prevTime;
	private float happyTimer;

	private float GraphTimer;


	public Text RescueText;
	public Text ObjectiveText;
	public GameObject[] NormalStageUIs;
	public GameObject[] SitinStageUIs;
	public GoUI UIGo;
	public Image WarningImage;
	public Text WarningText;

	public enum AttackButtonType
	{
		ATTACK,
		ONITEM,
		EQUIP
	}

	public Sprite[] AttackButtonSprites;
	public Image AttackButtonImage;
	public UIStageProgress StageProgress;
	public UIButtonItem[] ItemButtons;

	public static UIWindowGame Instance
	{
		get { return m_instance; }
	}

	public override void Awake()
	{
		m_instance = this;
		base.Awake();
	}
	
	public void initInGame(global::StageManager.StageType type)
	{
		survivorsCount.text = "0/" + global::Singleton<global::StageManager>.instance.CurrentStage.stageData.maxCitizenCount;
		ObjectiveText.text = "Object:" + global::Singleton<global::StageManager>.instance.CurrentStage.SheetData.ObjectiveCount;
		GoodList.Clear();
		GraphTimer = 0f;
		AlertText.color = Color.red;
		AlertText.text = I18NTexts.Get("ALERT_TEXT");
		// Starting at 0.5 scale matches the end of ShowAlertText, so every alert pulses from the
		// same size.
		AlertText.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
		AlertText.gameObject.SetActive(false);
		WarningImage.gameObject.SetActive(false);
		StageProgress.Init();
		switch (type)
		{
			case StageManager.StageType.NORMAL_RESCUE:
				for (int i = 0; i < SitinStageUIs.Length; i++)
				{
					SitinStageUIs[i].SetActive(false);
				}
				for (int i = 0; i < NormalStageUIs.Length; i++)
				{
					NormalStageUIs[i].SetActive(true);
				}
				UIGo.Init();
				break;
			case StageManager.StageType.SITIN_RESCUE:
				for (int i = 0; i < NormalStageUIs.Length; i++)
				{
					NormalStageUIs[i].SetActive(false);
				}
				for (int i = 0; i < SitinStageUIs.Length; i++)
				{
					SitinStageUIs[i].SetActive(true);
				}
				UIGo.Init();
				break;
			// Scroll stages hide both UI groups, clear every item slot and initialize the go
			// indicator with true.
			case StageManager.StageType.SCROLL_RESCUE:
				for (int i = 0; i < SitinStageUIs.Length; i++)
				{
					SitinStageUIs[i].SetActive(false);
				}
				for (int i = 0; i < NormalStageUIs.Length; i++)
				{
					NormalStageUIs[i].SetActive(false);
				}
				for (int i = 0; i < ItemButtons.Length; i++)
				{
					ItemButtons[i].Init();
				}
				UIGo.Init(true);
				break;
		}
	}

	public void ShowAlertText()
	{
		AlertText.gameObject.SetActive(true);
		// Seven 0.3-second steps pulse the text three times to 1.5 scale, then shrink it back to
		// 0.5 and hide it after 2.1 seconds.
		Sequence s = DOTween.Sequence();
		s.Append(AlertText.transform.DOScale(new Vector3(1.5f, 1.5f, 1f), 0.3f));
		s.Append(AlertText.transform.DOScale(new Vector3(1f, 1f, 1f), 0.3f));
		s.Append(AlertText.transform.DOScale(new Vector3(1.5f, 1.5f, 1f), 0.3f));
		s.Append(AlertText.transform.DOScale(new Vector3(1f, 1f, 1f), 0.3f));
		s.Append(AlertText.transform.DOScale(new Vector3(1.5f, 1.5f, 1f), 0.3f));
		s.Append(AlertText.transform.DOScale(new Vector3(1f, 1f, 1f), 0.3f));
		s.Append(AlertText.transform.DOScale(new Vector3(0.5f, 0.5f, 1f), 0.3f));
		s.Play();
		s.OnComplete(delegate
		{
			AlertText.gameObject.SetActive(false);
		});
	}

	public void BossWarning(Spawner bossSpawner)
	{
		WarningImage.gameObject.SetActive(true);
		// The image blinks between alpha 0 and 0.7 for 2.1 seconds while the text pulses in
		// parallel.
		Sequence imageSequence = DOTween.Sequence();
		imageSequence.Append(WarningImage.DOFade(0f, 0.3f));
		imageSequence.Append(WarningImage.DOFade(0.7f, 0.3f));
		imageSequence.Append(WarningImage.DOFade(0f, 0.3f));
		imageSequence.Append(WarningImage.DOFade(0.7f, 0.3f));
		imageSequence.Append(WarningImage.DOFade(0f, 0.3f));
		imageSequence.Append(WarningImage.DOFade(0.7f, 0.3f));
		imageSequence.Append(WarningImage.DOFade(0f, 0.3f));
		Sequence textSequence = DOTween.Sequence();
		textSequence.Append(WarningText.transform.DOScale(new Vector3(1.5f, 1.5f, 1f), 0.3f));
		textSequence.Append(WarningText.transform.DOScale(new Vector3(1f, 1f, 1f), 0.3f));
		textSequence.Append(WarningText.transform.DOScale(new Vector3(1.5f, 1.5f, 1f), 0.3f));
		textSequence.Append(WarningText.transform.DOScale(new Vector3(1f, 1f, 1f), 0.3f));
		textSequence.Append(WarningText.transform.DOScale(new Vector3(1.5f, 1.5f, 1f), 0.3f));
		textSequence.Append(WarningText.transform.DOScale(new Vector3(1f, 1f, 1f), 0.3f));
		textSequence.Append(WarningText.transform.DOScale(new Vector3(0.5f, 0.5f, 1f), 0.3f));
		textSequence.Play();
		imageSequence.Play();
		// The boss is queued only when the image sequence ends, so it appears after the warning.
		imageSequence.OnComplete(delegate
		{
			bossSpawner.SpawnQueue.Enqueue(Character.TYPE.BOSS);
			WarningImage.gameObject.SetActive(false);
		});
	}
	
	public void SetWaveCountText(int count, int max = 0)
	{
		// A negative count shows 00:00 in white and skips the tint below.
		if (count < 0)
		{
			WaveTimeText.text = "00:00";
			WaveTimeText.color = Color.white;
			return;
		}
		if (count < 60)
		{
			WaveTimeText.text = string.Format("00:{0:00}", count);
		}
		else
		{
			// E.g. 125 seconds gives 02:05.
			int minutes = count / 60;
			int seconds = count % 60;
			WaveTimeText.text = string.Format("{0:00}:{1:00}", minutes, seconds);
		}
		Color color = WaveTimeText.color;
		// Blue and green follow count over max while red stays, so the text turns redder as time
		// runs out; e.g. 30 of 60 gives 0.5.
		color.b = (float)count / (float)max;
		color.g = (float)count / (float)max;
		WaveTimeText.color = color;
	}



	public override void OnAfterOpen()
	{
		StartCoroutine("RecordHappiness");
		base.OnAfterOpen();
	}

	private IEnumerator RecordHappiness()	// 행복도 그래프에서 사용하는 행복도 기록용 코루틴
	{
		// While the game is paused, the loop only waits frames, so no samples are added.
		while (true)
		{
			if (!GameManager.isPause)
			{
				// y is the bunker share scaled to the range 10–90, e.g. 5 of 20 citizens gives 30.
				GoodList.Add(new Vector2(0, (float) Singleton<GameManager>.instance.inBunkerCitizensCount / (float) Singleton<GameManager>.instance.survivorsMaxCount * 80f + 10f));
				yield return new WaitForSeconds(0.7f);	// 0.7초마다 기록
			}
			else
			{
				yield return null;
			}
			yield return null;
		}
	}

	public void OnClickFollowButton()
	{
		// Flips the player's follow state.
		Singleton<CharacterManager>.instance.Player.SetFollowState(!Singleton<CharacterManager>.instance.Player.IsFollowOn);	// 다른 몬스터에게 '따라오기' 상태인지를 가지는 boolean 타입 변수 IsFollowOn
	}

	public void OnClickVehicleButton()
	{
		EscapeVehicle vehicle = Singleton<StageManager>.instance.CurrentStage.EscapePointInfo.Vehicle;
		// The vehicle is always told NORMAL_RESCUE, whatever the current stage type.
		vehicle.ReturnRescue(StageManager.StageType.NORMAL_RESCUE);
	}

	public void SetAttackButtonImage(AttackButtonType type = AttackButtonType.ATTACK)
	{
		// Each button type picks a sprite by index 0 to 2, so AttackButtonSprites needs at least
		// three entries.
		switch (type)
		{
			case AttackButtonType.ATTACK:
				AttackButtonImage.sprite = AttackButtonSprites[0];
				break;
			case AttackButtonType.ONITEM:
				AttackButtonImage.sprite = AttackButtonSprites[1];
				break;
			case AttackButtonType.EQUIP:
				AttackButtonImage.sprite = AttackButtonSprites[2];
				break;
		}
	}
	

	public void SetGoUI(bool show)
	{
		if (show)
		{
			UIGo.SetVisible(true);
		}
		else
		{
			UIGo.SetVisible(false);
		}
	}
}
