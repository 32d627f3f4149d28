/*
 * Drives the game flow. Awake starts data loading and the other managers, the gold balance is kept
 * in NSPlayerPrefs, and each stage runs from GameStart through GameEnd to OnClickContinue or
 * MainMenu. GameStart resets the per-run counters and builds the stage, collision tree, characters
 * and UI inside a loading-screen callback. GameEnd records progress and experience, and the exit
 * paths clear the stage and collision lists before returning to the out-game windows. The state
 * field guards these steps: only PLAY allows GameEnd and Update to act, and END tells
 * OnClickContinue to leave the stage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;


public class GameManager : Singleton<GameManager> {

	public static bool isPause;

    public int PlayerSkill;

    public UIWindowOutgame WindowOutGame;
	public UIWindowGame WindowInGame;
    public UIWindowResult WindowResult;
    public UIWindowWorldMap WindowWorldMap;

    public Transform ingameFieldTransform;

    public GameObject InGame;
    public InAppPurchase AppPurchase;

	public int enemyCount;
	public int cougherCount;
	public float difficulty;
	public int survivorsCount;
	public int survivorsMaxCount;
	public int RescueCount;
    public int killCount;
    public int inBunkerCitizensCount;

    public int currentStageNumber;
    public float cachedExp;
    
    #region Field
    public static float timeScale = 1.0f;
	/// <summary>
	/// Scaled delta: with timeScale 0.5 and a 0.02 s frame it returns 0.01.
	/// </summary>
	public static float deltaTime { get { return Time.deltaTime*timeScale; } }

	#endregion

    public static float BgmVolume = 1.0f;
    public static float EffectVolume = 1.0f;
    
    void Awake()
    {
        // When online, the tables are applied only after every download coroutine finishes, so
        // they may not be ready when this returns. Offline, they are read from the cached files at
        // once.
        DataManager.Instance.LoadData();
        ResourcesManager.Instance.Init();
        ItemManager.Instance.Init();
        PlayGamesPlatform.Activate();
    }
	// Use this for initialization
	void Start () {
        // A first start begins with 98720 gold; a saved balance is kept.
        Gold = NSPlayerPrefs.GetInt("Gold", 98720);
        AudioManager.Instance.PlayTitlegameBGM();
        Social.localUser.Authenticate((bool result) => {
            if (result)
            {
                
            }
        });

    }

    public float warningTimer;

    private const string CrittercismAppID = "YOUR_CRITTERCISM_APP_ID";
    
    public int tempGold;
    /// <summary>
    /// Gold exists only in NSPlayerPrefs under "Gold"; setting it also updates the out-game gold
    /// label when that window is assigned.
    /// </summary>
    public int Gold
    {
        get {
            return NSPlayerPrefs.GetInt("Gold", 0);
        }
        set
        {
            NSPlayerPrefs.SetInt("Gold", value);
            if(WindowOutGame != null)
            {
                WindowOutGame.GoldText.text = value.ToString();
            }
        }
    }

	public void GameStart(int stage) {
        AudioManager.Instance.StopOutgameBGM();

        ((UIWindowLoadingScreen)UIWindow.Get("Loading UI")).Loading(WindowInGame, () =>
        {
            // Everything in this lambda runs as the callback passed to Loading, so the reset and
            // the stage build happen when the loading screen invokes it.
            RescueCount = 0;
            cachedExp = 0;
            tempGold = 0;
            isPause = false;
            currentStageNumber = stage;
            inBunkerCitizensCount = 0;
            killCount = 0;
            WindowInGame.WaveCount.text = "WAIT";
            enemyCount = 0;
            cougherCount = 0;
            ClearGame();
            StageData stageData = StageManager.Instance.startGame(stage);
            StageManager.Instance.CurrentStage.ClearStage();

            // The Rect takes MinPos as its corner and MaxPos as its size. TreeRefresh drops any
            // previous tree and builds a new one for this stage.
            Rect bound = new Rect((Vector2)stageData.MinPos, (Vector2)stageData.MaxPos);
            CollisionManager.Instance.TreeRefresh(1, bound);
            survivorsCount = survivorsMaxCount = stageData.maxCitizenCount;
            difficulty = stageData.difficulty;

            CharacterManager.Instance.Init();
            WindowInGame.initInGame(StageManager.Instance.CurrentStage.SheetData.Type);
            Spawner.Init();
            CameraFollow.Instance.Init();
            InGame.SetActive(true);
            // PLAY is set only after the stage is fully built, and from then on Update and GameEnd
            // act.
            state = STATE.PLAY;

            AudioManager.Instance.PlayIngameBGM();
        }, WindowOutGame, UIWindow.Get("StageSelect UI"));
		
	}

    public I18NLanguage getLanguage()
    {
        I18NLanguage language = I18NLanguage.English;
        // -1 means no language has been stored yet.
        int prefLanguage = NSPlayerPrefs.GetInt("Selected_Language", -1);
        if (prefLanguage != -1)
        {
            language = (I18NLanguage)prefLanguage;
        }
        else
        {
            switch (Application.systemLanguage)
            {
                case SystemLanguage.Korean:
                    language = I18NLanguage.Korean;
                    break;
                case SystemLanguage.English:
                    language = I18NLanguage.English;
                    break;
                case SystemLanguage.Italian:
                    language = I18NLanguage.Italian;
                    break;
                default:
                    language = I18NLanguage.English;
                    break;
            }
        }
        // The result is written back even when it came from the system language, so later calls
        // return it without checking the system again.
        NSPlayerPrefs.SetInt("Selected_Language", (int)language);

        return language;
    }

    public void setLanguage(I18NLanguage language)
    {
        NSPlayerPrefs.SetInt("Selected_Language", (int)language);
        UII18NLabel.NotifyAll();
    }
    
	public void GameEnd(bool isVictory) {
		// Runs once per stage: the first call sets END, and any later call returns early.
		if(state != STATE.PLAY) 
            return;

		isPause = true;
		state = STATE.END;

        if(isVictory)
        {
            int maxStage = NSPlayerPrefs.GetInt("Max_Stage", 0);
            int currentStage = NSPlayerPrefs.GetInt("Current_Stage", 0);
            int maxTheme = NSPlayerPrefs.GetInt("Max_Theme", 1);
            // Progress advances only when the cleared stage is the furthest one; replaying an
            // earlier stage leaves Max_Stage unchanged.
            if(currentStage == maxStage)
            {
                maxStage += 1;
            }

            // Each theme opens after ten more stages. With Max_Theme 1, reaching Max_Stage 10 sets
            // it to 2. One call raises the theme by at most one step, and theme 5 or higher has no
            // case.
            switch (maxTheme)
            {
                case 1:
                    if(maxStage >= 10) 
                    {
                        maxTheme += 1;

                        NSPlayerPrefs.SetInt("Max_Theme", maxTheme);
                    }
                    break;
                case 2:
                    if (maxStage >= 20)
                    {
                        maxTheme += 1;

                        NSPlayerPrefs.SetInt("Max_Theme", maxTheme);
                    }
                    break;
                case 3:
                    if (maxStage >= 30)
                    {
                        maxTheme += 1; 

                        NSPlayerPrefs.SetInt("Max_Theme", maxTheme);
                    }
                    break;
                case 4:
                    if (maxStage >= 40)
                    {
                        maxTheme += 1;
                        NSPlayerPrefs.SetInt("Max_Theme", maxTheme);
                    }
                    break;
            }

            NSPlayerPrefs.SetInt("Max_Stage", maxStage);
        }
        WindowResult.isVictory = isVictory;
        WindowResult.open();

        // Experience gathered during the run is applied on both victory and defeat, then cleared.
        LevelManager.Instance.increaseExp(cachedExp);
        cachedExp = 0;
    }

    public void GameEndByStageType(StageManager.StageType stageType)
    {
        bool isVictory = false;
        WindowInGame.SetGoUI(false);
        // Rescue stages win when RescueCount reaches the sheet's ObjectiveCount, scroll stages
        // always win, and any other type ends in defeat.
        switch (stageType)
        {
            case StageManager.StageType.NORMAL_RESCUE:
                if (RescueCount >= StageManager.Instance.CurrentStage.SheetData.ObjectiveCount)
                {
                    isVictory = true;
                }
                break;
            case StageManager.StageType.SITIN_RESCUE:
                if (RescueCount >= StageManager.Instance.CurrentStage.SheetData.ObjectiveCount)
                {
                    isVictory = true;
                }
                break;
            case StageManager.StageType.SCROLL_RESCUE:
                isVictory = true;
                break;
        }
        
        Debug.Log("GameEnd");
        GameEnd(isVictory);
    }

    public void goldCheat()
    {
        // Adds 10000 gold and 3000 experience, then refreshes the out-game window so both show at
        // once.
        Gold += 10000;
        LevelManager.Instance.increaseExp(3000);
        UIWindowOutgame.Instance.refresh();
    }

	#region Game Controll System
	public enum STATE
	{
		PLAY, END
	}

	public STATE state = STATE.END;
	
	public STATE GetState() {
		return state;
	}
    #endregion
    
	

	#region Count System
	public void IncKillCount()
	{
        // A kill lowers both the enemy count and the cougher count by one.
        killCount++;
		enemyCount--;
		DeCougherCount ();
	}

	public int GetEnemyCount() {
		return enemyCount;
	}

	public void InCougherCount()
	{
		cougherCount++;
	}
	public void DeCougherCount()
	{
		cougherCount--;
	}
	#endregion

	IEnumerator endWait () {
		yield break;
	}

	
	public void decSurvivors()
	{
		
	}

	public void RescueCivilian() {
		RescueCount++;

		// Shows the rescued count over the stage's maxCitizenCount, for example "3/20".
		WindowInGame.survivorsCount.text = RescueCount + "/" + StageManager.Instance.CurrentStage.stageData.maxCitizenCount;
	}

	public int GetCougherCount() {
		return cougherCount;
	}

	public void GetGold(int value) {
		Gold += value;
        // tempGold counts only this run's earnings and is reset by GameStart, while Gold holds the
        // lasting balance.
        tempGold += value;
	}

	void Update() {
		if(state != STATE.PLAY) return;

		if (isPause) return;

		// warningTimer counts down only while playing and unpaused, at timeScale speed.
		if(warningTimer > 0) warningTimer -= Time.deltaTime * timeScale;
	}
    public void OnClickPause()
    {
        isPause = true;
        UIWindow.Get("GameOver UI").open();
    }

	public void OnClickContinue() {
		isPause = false;

        // If the game has ended, this clears the stage and returns to the out-game screen.
        // Otherwise it only closes the result window and resumes play.
        if (state == GameManager.STATE.END)
        {
            // The stage and collision lists are cleared before the loading screen switches back to
            // the out-game window.
            StageManager.Instance.CurrentStage.ClearStage(false);
            CollisionManager.Instance.ObjectListClear();

            AudioManager.Instance.StopIngameBGM();
            ((UIWindowLoadingScreen)UIWindow.Get("Loading UI")).Loading(WindowOutGame, () =>
            {
                AudioManager.Instance.PlayOutgameBGM();
            }, WindowInGame, WindowResult);
            ClearGame();
        }
        else
        {
            WindowResult.close();
        }
	}

    public void MainMenu()
    {
        isPause = false;
        // Same teardown as a finished game, plus removing the player. The stage select window
        // opens together with the out-game window.
        StageManager.Instance.CurrentStage.ClearStage(false);
        CharacterManager.Instance.Player.OnRemove();
        CollisionManager.Instance.ObjectListClear();

        AudioManager.Instance.StopIngameBGM();
        ((UIWindowLoadingScreen)UIWindow.Get("Loading UI")).Loading(new UIWindow[] { WindowOutGame, UIWindow.Get("StageSelect UI")}, () =>
        {
            ClearGame();
            
            AudioManager.Instance.PlayOutgameBGM();
        }, WindowInGame, WindowResult);
        
    }

    public void ClearGame()
    {
        // Called both before a stage is built and when leaving one.
        StageManager.Instance.Clear();
        CharacterManager.Instance.Clear();
    }
}
