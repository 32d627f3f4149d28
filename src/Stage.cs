/*
 * Runs one game stage. Init places the player, gathers spawners, turns civilian markers into
 * civilians, prepares interaction objects and the escape point, and sets up state for the stage
 * type. Update then runs the clear check, wave timer, enemy spawning, indicators and attention, in
 * that order, every frame. It does nothing while paused, before Init has run, or after StageEnd is
 * set. Each step branches on NORMAL_RESCUE, SITIN_RESCUE or SCROLL_RESCUE. Enemies come from
 * coroutines that enqueue character types into Spawner queues with random gaps, and
 * isSpawnComplete links the NORMAL spawn coroutine to the indicator step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.SceneManagement;



/// <summary>
/// Settings for one NORMAL_RESCUE wave. The wave fires once enemySpawnTime passes EnemyTime.
/// Cougher, Giant and Range are enqueued as NORMAL, GIANT and RANGE zombies. A non-empty
/// SpawnerList replaces the stage-wide spawners, and IndicatorTargetList names the spawners that
/// get danger indicators before the wave.
/// </summary>
[Serializable]
public class WaveData
{
	public int EnemyTime;
	public int Cougher;
	public int Giant;
	public int Range;
    public List<Spawner> SpawnerList;
    public List<Spawner> IndicatorTargetList;
}

/// <summary>
/// Spawn settings for SITIN_RESCUE and SCROLL_RESCUE. EnemyAmount is overwritten in Init for both
/// types, and IndicatorTargetList collects civilian transforms that SCROLL_RESCUE marks with item
/// indicators.
/// </summary>
[Serializable]
public class StageSpawnData
{
	public float WaitTime;
	public int EnemyAmount;
    public List<Spawner> SpawnerList;
	public List<Transform> IndicatorTargetList;
}

public class Stage : ObjectBase
{
	// singletonacess
	public static Stage instance { get { return m_instance; } }
	/// <summary>
	/// Set in Awake, so the most recently awakened Stage is the one returned.
	/// </summary>
	private static Stage m_instance = null;

	// const
    public Vector2 TileSize = Vector2.one;
	public int Width = 10;
	public int Height = 10;
	// external variable
    [HideInInspector] public List<Spawner> spawnerList = new List<Spawner>();

	// inspector variable
	public bool isFinishWave;

	/// <summary>
	/// World positions read from the Civilians markers in Init; CheckCivilSpawn removes each
	/// position once a civilian has been created there.
	/// </summary>
	private List<Vector2> civilPositionList;
	/// <summary>
	/// Scratch list so CheckCivilSpawn removes spawned positions only after its loop, rather than
	/// changing civilPositionList while indexing through it.
	/// </summary>
	private List<Vector2> spawnedCivilPosList = new List<Vector2>();

    [HideInInspector]public StageData stageData;
	public StageSheetData SheetData;
    public List<WaveData> WaveDataList;
	public StageSpawnData SpawnData;

    /// <summary>
    /// Lets the wave alert show once per wave; it is cleared when shown and set again when a wave
    /// spawns.
    /// </summary>
    private bool showAlert = true;
    /// <summary>
    /// Lets indicators be created once per wave in NORMAL_RESCUE and only once in SCROLL_RESCUE.
    /// </summary>
    private bool showIndicator = true;
    private List<DangerIndicator> indicatorList = new List<DangerIndicator>();

    #region Stage initial variable
    /// <summary>
    /// Index of the next NORMAL_RESCUE wave; once it equals WaveDataList.Count, no more waves spawn
    /// and isFinishWave is set.
    /// </summary>
    private int wave = 0;

    [HideInInspector] public List<Bunker> bunkers;

    private List<InteractionObject> interObjectList;
    private UIWindowGame ingameUI;

    /// <summary>
    /// Scaled seconds since the last wave fired, reset to 0 when a wave spawns.
    /// </summary>
    private float enemySpawnTime;
    /// <summary>
    /// Starts true so the first wave's indicators can appear. In NORMAL it goes false when
    /// indicators are shown and true when SpawnEnemy ends. In SITIN it is false until
    /// SitinSpawnEnemy starts, so that coroutine starts only once.
    /// </summary>
    private bool isSpawnComplete = true;

    // Attention Time
    private bool isAttention;
    private float attentionDuration;
    private Vector3 attentionPos;

    // Escape Point
    public EscapePoint EscapePointInfo;
    /// <summary>
    /// Scratch list of indicator indices to drop, filled and emptied within one CheckIndicator
    /// call.
    /// </summary>
    private List<int> indicatorRemoveList = new List<int>();

    // SITIN Time
    private float currentStageTime;
    /// <summary>
    /// Countdown start taken from ClearTime; elapsed time is clearStageTime minus currentStageTime.
    /// </summary>
    private float clearStageTime;

	private bool isInit;
    #endregion
    /// <summary>
    /// SITIN enemies enqueued so far, compared with SpawnData.EnemyAmount.
    /// </summary>
    private int spawnedEnemyCount;
	
	public BoxCollider2D BoxColliderArea;
	public bool StageEnd;

    void Awake()
    {
        m_instance = this;
        isInit = false;
    }

    /// <summary>
    /// Needs stageData, SheetData and, for SITIN and SCROLL, SpawnData assigned, and the child
    /// objects Objects/PlayerPosition, Spawners and Objects present.
    /// </summary>
    public void Init()
    {
		StageEnd = false;

        // Setting player position
		Transform Player_pos = cachedTransform.Find("Objects").Find("PlayerPosition");
		Singleton<CharacterManager>.instance.Player.cachedTransform.position = Player_pos.position;
		// The marker is hidden after its position is copied to the player.
		Player_pos.gameObject.SetActive(false);
		
        bunkers = new List<Bunker>();

		// Get Bunker Object
        Transform[] allChildObjList = GetComponentsInChildren<Transform>();
        GameObject[] allChildrenObj = new GameObject[allChildObjList.Length];

        // Get Civil Object
        civilPositionList = new List<Vector2>();
        
        // Get Normal Spawner Object
        Spawner[] spawner = cachedTransform.Find("Spawners").GetComponentsInChildren<Spawner>();
        spawnerList.Clear();
        for (int i = 0; i < spawner.Length; i++) {
            spawnerList.Add(spawner[i]);
        }

        Transform civilians = cachedTransform.Find("Civilians");
        if (civilians != null) {
            foreach (Transform child in civilians) {
                civilPositionList.Add(child.position);
                child.gameObject.layer = LayerMask.NameToLayer("BothLayer");
                // Destroy is deferred to the end of the frame, so iterating the Civilians children
                // while destroying them still visits each one.
                Destroy(child.gameObject);
            }
            // maxCitizenCount civilians are created at the first markers in order, so it must not
            // exceed the number of markers or civilPositionList[i] throws.
            int cntCitizen = stageData.maxCitizenCount;
            for (int i = 0; i < cntCitizen; i++) {
                var civilian = Singleton<CharacterManager>.instance.CreateCharacter(Character.TYPE.CIVILIAN, civilPositionList[i]);
                if (SpawnData != null) {
                    SpawnData.IndicatorTargetList.Add(civilian.cachedTransform);
                }
            }
        }


        Transform objectsRoot = cachedTransform.Find("Objects");

        // Init Interactive objects
        interObjectList = new List<InteractionObject>(objectsRoot.GetComponentsInChildren<InteractionObject>());
        for(int i=0; i<  interObjectList.Count; i++) {
            // The item code is the digits of the object's name joined together; for example
            // "Crate_12" gives 12. A name with no digits makes int.Parse throw.
            int itemCode = int.Parse(Regex.Replace(interObjectList[i].name, @"\D", string.Empty));
            interObjectList[i].Init(itemCode);
        }
        
        ingameUI = (UIWindowGame)UIWindow.Get("Ingame UI");

        var escapeObj = transform.Find("Escape");
        if (escapeObj != null) {
            EscapePointInfo = escapeObj.GetComponentInChildren<EscapePoint>();
            EscapePointInfo.Init(3f, 1f, this);
        }

        switch (SheetData.Type) {
            case StageManager.StageType.NORMAL_RESCUE:
                Singleton<CameraFollow>.instance.Fog.enabled = false;
                break;
            case StageManager.StageType.SITIN_RESCUE:
                Singleton<CameraFollow>.instance.Fog.enabled = true;
				// SITIN takes its enemy total and spawn delay from sheet data; spawning starts
				// once WaitTime seconds of the countdown have passed.
				SpawnData.EnemyAmount = SheetData.EnemyAmount;
				SpawnData.WaitTime = SheetData.VehicleTime;
                spawnedEnemyCount = 0;
                // Civilians that the escape point rescues come from the character manager's
                // civilian list.
                EscapePointInfo.RescueList = Singleton<CharacterManager>.instance.CivilList;
                isSpawnComplete = false;
                BoxColliderArea = GetComponent<BoxCollider2D>();
                break;
            case StageManager.StageType.SCROLL_RESCUE:
                Singleton<CameraFollow>.instance.Fog.enabled = false;
				// The SCROLL total is the sum of every spawner's counts; for example, two spawners
				// with 3 normal and 2 fast plus 1 giant give 6. CheckStageClear compares this
				// total with killCount.
				SpawnData.EnemyAmount = 0;
				for(int i = 0; i < SpawnData.SpawnerList.Count; ++i) {
					SpawnData.EnemyAmount += SpawnData.SpawnerList[i].SpawnData.GiantZombie;
					SpawnData.EnemyAmount += SpawnData.SpawnerList[i].SpawnData.NormalZombie;
					SpawnData.EnemyAmount += SpawnData.SpawnerList[i].SpawnData.RangeZombie;
					SpawnData.EnemyAmount += SpawnData.SpawnerList[i].SpawnData.FastZombie;
					SpawnData.EnemyAmount += SpawnData.SpawnerList[i].SpawnData.BossZombie;
				}
                break;
        }
        clearStageTime = SheetData.ClearTime;
        currentStageTime = clearStageTime;
        Singleton<StageManager>.instance.CurrentStageType = SheetData.Type;
        Singleton<CameraFollow>.instance.FollowEnable = true;
        isInit = true;
    }

    /// <summary>
    /// Linear scan that skips null entries. Because the test is &lt;=, a later bunker at an equal
    /// distance wins. Returns null when bunkers is empty or every bunker is beyond 100000 units.
    /// </summary>
    public Bunker getBunkerNearest(Vector2 position)
    {
        Bunker nearestObj = null;
        float nearestDist = 100000;

        for (int i = 0; i < bunkers.Count; i++)
        {
            if (bunkers[i] != null)
            {
                Transform bunkerTransform = bunkers[i].cachedTransform;

                if (Vector2.Distance(bunkerTransform.position, position) <= nearestDist)
                {
                    nearestDist = Vector2.Distance(bunkerTransform.position, position);
                    nearestObj = bunkers[i];
                }
            }
        }
        return nearestObj;
    }

    void Update()
    {
		if(GameManager.isPause || !isInit || StageEnd) return;
		
		// The clear check runs first, so the countdown and end handling see this frame's time
		// before wave timing and spawning.
		CheckStageClear();
        CheckWaveCount();
        CheckEnemySpawn();

        CheckIndicator();

        if (isAttention) {
            Attention();
        }
        
        if(SheetData.Type == StageManager.StageType.SITIN_RESCUE) {
            // The escape point's viewport position is passed to the fog each frame, so the fog
            // tracks it as the camera moves.
            Vector2 viewportPos = Camera.main.WorldToViewportPoint(EscapePointInfo.cachedTransform.position);
            Singleton<CameraFollow>.instance.Fog.SetEscapePos(viewportPos);
        }

    }

    /// <summary>
    /// Creates a civilian for every stored position whose screen point lies within 500 pixels of
    /// the screen centre. Squared lengths are compared, so no square root is needed.
    /// </summary>
    private void CheckCivilSpawn()
    {
        for (int i = 0; i < civilPositionList.Count; i++) {
            Vector2 worldPos = civilPositionList[i];
            // get the civilian's position on the screen
            Vector2 screenPosition = Camera.main.WorldToScreenPoint(worldPos);
            Vector2 center = new Vector2(Screen.width, Screen.height) / 2;
            if ((screenPosition - center).sqrMagnitude < Mathf.Pow(500, 2)) {
				var civilian = Singleton<CharacterManager>.instance.CreateCharacter(Character.TYPE.CIVILIAN, civilPositionList[i]);
				if (SpawnData != null) {
					SpawnData.IndicatorTargetList.Add(civilian.cachedTransform);
				}
				spawnedCivilPosList.Add(civilPositionList[i]);
            }
        }

		for(int i = 0; i < spawnedCivilPosList.Count; ++i) {
			civilPositionList.Remove(spawnedCivilPosList[i]);
		}
		spawnedCivilPosList.Clear();
    }

    private void CheckEnemySpawn()
    {
        switch (SheetData.Type) {
            case StageManager.StageType.NORMAL_RESCUE:
                // A wave fires on the first frame enemySpawnTime exceeds its EnemyTime; with
                // EnemyTime 20, that is the frame where the timer passes 20. A coroutine runs to
                // its first yield inside StartCoroutine, so SpawnEnemy reads WaveDataList[wave]
                // before wave++ below.
                if (wave < WaveDataList.Count && enemySpawnTime > WaveDataList[wave].EnemyTime) {
                    if (WaveDataList[wave].SpawnerList != null && WaveDataList[wave].SpawnerList.Count > 0) {
                        StartCoroutine(SpawnEnemy(true));
                    }
                    else {
                        StartCoroutine(SpawnEnemy(false));
                    }
                    enemySpawnTime = 0;
                    showAlert = true;
                    showIndicator = true;
                    // The previous wave's indicators are cleared and returned to the pool, so
                    // CheckIndicator can build fresh ones for the next wave.
                    for (int i = 0; i < indicatorList.Count; i++) {
                        indicatorList[i].ClearIndicator();
                        ObjectPool.Recycle("@DangerIndicator", indicatorList[i].gameObject);
                    }
                    indicatorList.Clear();
                    wave++;
                }
                break;
            case StageManager.StageType.SITIN_RESCUE:
                // Spawning starts once elapsed time exceeds WaitTime; with ClearTime 120 and
                // WaitTime 10, that is when currentStageTime drops below 110.
                if (clearStageTime - currentStageTime > SpawnData.WaitTime && !isSpawnComplete) {
                    StartCoroutine(SitinSpawnEnemy());
                }
                break;
            case StageManager.StageType.SCROLL_RESCUE:
                if (SpawnData != null) {
                    for (int i = 0; i < SpawnData.SpawnerList.Count; i++) {
                        if (!SpawnData.SpawnerList[i].SpawnData.SpawnStart) {
                            Vector2 screenPosition = Camera.main.WorldToScreenPoint(SpawnData.SpawnerList[i].cachedTransform.position);
                            Vector2 playerPosition = Camera.main.WorldToScreenPoint(Singleton<CharacterManager>.instance.Player.cachedTransform.position);
                            // Only the horizontal screen offset counts. A spawner is triggered
                            // when it is less than 60% of the screen width to the right of the
                            // player, or anywhere to the left.
                            if ((screenPosition - playerPosition).x < Screen.width * 0.6f) {
                                // ScrollSpawnEnemy sets SpawnStart before its first yield, so each
                                // spawner is started only once.
                                StartCoroutine(ScrollSpawnEnemy(SpawnData.SpawnerList[i]));
                            }
                        }
                    }
                }
                break;
        }
    }

	void CheckStageClear() {
        switch (SheetData.Type) {
            case StageManager.StageType.NORMAL_RESCUE:
                string restTimeString = I18NTexts.Get("REST_TIME");
                // When the time runs out, the display is pinned to 00:00 and the game end is
                // requested for this stage type.
                if (currentStageTime <= 0) {
                    currentStageTime = 0;
                    Singleton<GameManager>.instance.WindowInGame.WaveCount.text = restTimeString + " " + "00" + ":" + "00";
                    Singleton<GameManager>.instance.GameEndByStageType(SheetData.Type);
                }
                else {
                    currentStageTime -= Time.deltaTime * GameManager.timeScale;
                    // Minutes and seconds are truncated; for example, 125.7 seconds gives min 2
                    // and sec 5, shown as 02:05.
                    int min = (int)(currentStageTime / 60);
                    int sec = (int)(currentStageTime % 60);
					Singleton<GameManager>.instance.WindowInGame.WaveCount.text = restTimeString + string.Format("\n{0:00}:{1:00}", min, sec);
                }
                break;
            case StageManager.StageType.SITIN_RESCUE:
                string restTimeStringSitIn = I18NTexts.Get("REST_TIME_SITIN");
                // The rescue vehicle is called once one second or less remains, not at zero.
                if (currentStageTime <= 1) {
                    EscapePointInfo.Vehicle.CallRescue(StageManager.StageType.SITIN_RESCUE);
                    currentStageTime = 0;
                    Singleton<GameManager>.instance.WindowInGame.RescueText.text = restTimeStringSitIn + " " + "00" + ":" + "00";
                }
                else {
                    currentStageTime -= Time.deltaTime * GameManager.timeScale;
                    int min = (int)(currentStageTime / 60);
                    int sec = (int)(currentStageTime % 60);
					Singleton<GameManager>.instance.WindowInGame.RescueText.text = restTimeStringSitIn + string.Format("\n{0:00}:{1:00}", min, sec);
                }
                break;
            case StageManager.StageType.SCROLL_RESCUE:
                Vector2 escapeWorldPos = EscapePointInfo.EscapePos;
                Vector2 playerWorldPos = Singleton<CharacterManager>.instance.Player.cachedTransform.position;

                // The escape point is switched on once the kill count reaches the SCROLL total
                // summed in Init.
                if (Singleton<GameManager>.instance.killCount >= SpawnData.EnemyAmount) {
                        EscapePointInfo.gameObject.SetActive(true);
                }
                
                // The vehicle's end move starts only while the escape point is active and the
                // player is inside its elliptical radius.
                if (EscapePointInfo.gameObject.activeSelf && Singleton<CollisionManager>.instance.CircleContains(EscapePointInfo.radiusX, EscapePointInfo.radiusY, escapeWorldPos, playerWorldPos)){
                    EscapePointInfo.Vehicle.ScrollEndMove();
                }
                break;
        }
    }
    
    void CheckWaveCount()
    {
        switch (SheetData.Type) {
            case StageManager.StageType.NORMAL_RESCUE:
                if (wave < WaveDataList.Count) {
                    enemySpawnTime += Time.deltaTime * GameManager.timeScale;
                }else {
                    isFinishWave = true;
                }
                // The alert shows once per wave, when fewer than 2.5 seconds remain before the
                // next wave's EnemyTime.
                if (wave < WaveDataList.Count && WaveDataList[wave].EnemyTime - enemySpawnTime < 2.5f && showAlert) {
                    showAlert = false;
                    ingameUI.ShowAlertText();
                }
                break;
            case StageManager.StageType.SITIN_RESCUE:
                break;
            case StageManager.StageType.SCROLL_RESCUE:

                break;
        }
        
    }

    private void CheckIndicator()
    {
        switch (SheetData.Type) {
            case StageManager.StageType.NORMAL_RESCUE:
                // Indicators for the upcoming wave appear only after the previous wave's
                // SpawnEnemy has finished. Clearing isSpawnComplete afterwards stops a second set
                // before the next spawn.
                if (wave < WaveDataList.Count && showIndicator && isSpawnComplete) {
                    List<Spawner> indicatorTargets = WaveDataList[wave].IndicatorTargetList;
                    if (indicatorTargets == null) {
                        Debug.LogError("target list is empty");
                        return;
                    }
                    for (int i = 0; i < indicatorTargets.Count; i++) {
                        // Indicators are pooled and parented to the game window's first child, so
                        // they are drawn on the UI.
                        DangerIndicator indicator = ObjectPool.Spawn("@DangerIndicator", Vector3.zero,
							Singleton<GameManager>.instance.WindowInGame.transform.GetChild(0)).GetComponent<DangerIndicator>();
                        // The wave's EnemyTime is passed to the indicator along with the spawner
                        // it points at.
                        indicator.Init(indicatorTargets[i].cachedTransform, DangerIndicator.IndicatorType.ENEMY, WaveDataList[wave].EnemyTime);
                        indicatorList.Add(indicator);
                    }
                    showIndicator = false;
                    isSpawnComplete = false;
                }
                if (indicatorList.Count > 0) {
                    for (int i = 0; i < indicatorList.Count; i++) {
                        indicatorList[i].SetIndicatorPos();
                    }
                }
                break;
            case StageManager.StageType.SITIN_RESCUE:
                break;
            case StageManager.StageType.SCROLL_RESCUE:
                // SCROLL indicators are built once, for every transform in
                // SpawnData.IndicatorTargetList.
                if (showIndicator) {
                    List<Transform> targetList = SpawnData.IndicatorTargetList;
                    if (targetList == null) {
                        Debug.LogError("target list is empty");
                        return;
                    }
                    for (int i = 0; i < targetList.Count; i++) {
                        DangerIndicator indicator = ObjectPool.Spawn("@DangerIndicator", Vector3.zero,
							Singleton<GameManager>.instance.WindowInGame.transform.GetChild(0)).GetComponent<DangerIndicator>();
                        indicator.Init(targetList[i], DangerIndicator.IndicatorType.ITEM);
                        indicatorList.Add(indicator);
                    }
                    showIndicator = false;
                }
                if (indicatorList.Count > 0) {
                    for(int i=0; i<indicatorList.Count; i++) {
                        var interaction = indicatorList[i].GetTarget().GetComponent<InteractionObject>();
                        // An indicator is dropped when its target's interaction object no longer
                        // renders. Targets without an InteractionObject, such as civilians, keep
                        // their indicator.
                        if (interaction != null && !interaction.ObjectRenderer.enabled) {
                            ObjectPool.Recycle("@DangerIndicator", indicatorList[i].gameObject);
                            indicatorRemoveList.Add(i);
                        }
                    }
                    // Indices are removed from highest to lowest so each RemoveAt leaves the
                    // remaining stored indices valid.
                    for(int i=indicatorRemoveList.Count - 1; i>=0; i--) {
                        indicatorList.RemoveAt(indicatorRemoveList[i]);
                    }
                    indicatorRemoveList.Clear();

                    for (int i = 0; i < indicatorList.Count; i++) {
                        indicatorList[i].SetIndicatorPos();
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Hands out the wave's enemies round-robin across the chosen spawners. listIdx carries across
    /// the three loops, so with two spawners, Cougher 3 and Giant 1, normals go to 0, 1, 0 and the
    /// giant goes to 1.
    /// </summary>
    private IEnumerator SpawnEnemy(bool isControll)
    {
        int listIdx = 0;
        int waveIdx = wave;

        WaveData waveData = WaveDataList[wave];
        List<Spawner> useSpawnerList = null;
        if (isControll) {
            useSpawnerList = waveData.SpawnerList;
        }
        else {
            useSpawnerList = spawnerList;
        }

        for (int i = 0; i < waveData.Cougher; i++) {
            if (listIdx >= useSpawnerList.Count) {
                listIdx = 0;
            }
            useSpawnerList[listIdx].SpawnQueue.Enqueue(Character.TYPE.NORMAL_ZOMBIE);
            listIdx++;
            // Each enqueue is followed by a random 0.1 to 0.5 second gap, so a wave arrives spread
            // out over time.
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.5f));
        }
        for (int i = 0; i < waveData.Giant; i++) {
            if (listIdx >= useSpawnerList.Count) {
                listIdx = 0;
            }
            useSpawnerList[listIdx].SpawnQueue.Enqueue(Character.TYPE.GIANT_ZOMBIE);
            listIdx++;
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.5f));
        }
        for (int i = 0; i < waveData.Range; i++) {
            if (listIdx >= useSpawnerList.Count) {
                listIdx = 0;
            }
            useSpawnerList[listIdx].SpawnQueue.Enqueue(Character.TYPE.RANGE_ZOMBIE);
            listIdx++;
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.5f));
        }

        // Marks the wave as fully queued, which lets CheckIndicator show the next wave's
        // indicators.
        isSpawnComplete = true;
		yield return null;
    }

    /// <summary>
    /// Marks the spawner as started before doing anything else. A spawner with any boss only
    /// triggers the boss warning here and enqueues none of its other zombies.
    /// </summary>
    private IEnumerator ScrollSpawnEnemy(Spawner spawner)
    {
        spawner.SpawnData.SpawnStart = true;
        if (spawner.SpawnData.BossZombie > 0) {
            Singleton<GameManager>.instance.WindowInGame.BossWarning(spawner);
            yield break;
        }
        for (int i = 0; i < spawner.SpawnData.FastZombie; i++) {
            spawner.SpawnQueue.Enqueue(Character.TYPE.FAST_ZOMBIE);
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.5f));
        }
        for (int i = 0; i < spawner.SpawnData.NormalZombie; i++) {
            spawner.SpawnQueue.Enqueue(Character.TYPE.NORMAL_ZOMBIE);
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.5f));
        }
        for (int i = 0; i < spawner.SpawnData.GiantZombie; i++) {
            spawner.SpawnQueue.Enqueue(Character.TYPE.GIANT_ZOMBIE);
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.5f));
        }
        for (int i = 0; i < spawner.SpawnData.RangeZombie; i++) {
            spawner.SpawnQueue.Enqueue(Character.TYPE.RANGE_ZOMBIE);
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.5f));
        }
		yield return null;
	}



    /// <summary>
    /// isSpawnComplete is set first, so CheckEnemySpawn starts no second copy while this loop runs.
    /// </summary>
    private IEnumerator SitinSpawnEnemy()
    {
        isSpawnComplete = true;
        while (spawnedEnemyCount < SpawnData.EnemyAmount) {
            int spawnerListMaxCount = spawnerList.Count;
            // Integer Random.Range excludes its upper bound, so idx is a valid index whenever
            // spawnerList is not empty.
            int idx = UnityEngine.Random.Range(0, spawnerListMaxCount);

            // Above 30 seconds remaining, only normal zombies spawn, 3 to 5 seconds apart.
            if(currentStageTime > 30) {
                spawnerList[idx].SpawnQueue.Enqueue(Character.TYPE.NORMAL_ZOMBIE);
                spawnedEnemyCount++;
                yield return new WaitForSeconds(UnityEngine.Random.Range(3.0f, 5.0f));
            }
            else if(15 < currentStageTime && currentStageTime <= 30) {
                var rand = UnityEngine.Random.Range(0, 10);
                // rand is 0 to 9, so values 4 to 9 (60%) give a giant and 0 to 3 (40%) give a
                // ranged zombie.
                Character.TYPE type = rand > 3 ? Character.TYPE.GIANT_ZOMBIE : Character.TYPE.RANGE_ZOMBIE;
                spawnerList[idx].SpawnQueue.Enqueue(type);
                spawnedEnemyCount++;
                yield return new WaitForSeconds(UnityEngine.Random.Range(1f, 2f));
            }
            else {
                // At 15 seconds or less there is no yield, so every remaining enemy is enqueued in
                // the same frame. For example, with 10 total and 4 spawned, the other 6 arrive at
                // once.
                var rand = UnityEngine.Random.Range(0, 10);
                Character.TYPE type = rand > 3 ? Character.TYPE.GIANT_ZOMBIE : Character.TYPE.RANGE_ZOMBIE;
                spawnerList[idx].SpawnQueue.Enqueue(type);
                spawnedEnemyCount++;
            }
        }
        yield return null;
    }

    /// <summary>
    /// Always recycles the indicators. With isStageStart false it also clears and releases the
    /// escape point, and StageEnd becomes true, which stops Update. With true, StageEnd is reset to
    /// false.
    /// </summary>
    public void ClearStage(bool isStageStart = true)
    {
        for(int i=0; i< indicatorList.Count; i++) {
            indicatorList[i].ClearIndicator();
            ObjectPool.Recycle("@DangerIndicator", indicatorList[i].gameObject);
        }
        indicatorList.Clear();

        if (!isStageStart) {
            if(EscapePointInfo != null) {
                EscapePointInfo.ClearEscapePoint();
                EscapePointInfo = null;
            }
        }
        
        StageEnd = !isStageStart;
    }

    /// <summary>
    /// Starts or restarts an attention period; a new call replaces the previous position and
    /// remaining time.
    /// </summary>
    public void SetAttentionInfo(Vector3 pos, float duration)
    {
        attentionDuration = duration;
        attentionPos = pos;
        isAttention = true;
    }

    /// <summary>
    /// While time remains, every zombie is pointed at attentionPos each frame. When time runs out,
    /// all zombies are released once and isAttention stops further calls from Update.
    /// </summary>
    private void Attention()
    {
        if(attentionDuration > 0) {
            attentionDuration -= Time.deltaTime * GameManager.timeScale;

            List<CharacterZombie> zombieList = Singleton<CharacterManager>.instance.ZombieList;
            for (int i = 0; i < zombieList.Count; i++){
                zombieList[i].Attention(attentionPos, true);
            }
        }
        else {
            attentionDuration = 0;
            isAttention = false;

            List<CharacterZombie> zombieList = Singleton<CharacterManager>.instance.ZombieList;
            for(int i=0; i < zombieList.Count; i++) {
                zombieList[i].Attention(Vector3.zero, false);
            }
        }
    }
}
