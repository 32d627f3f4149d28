/*
 * Builds and tears down the playable stage and holds the tables that configure it.
 * SetStageSheetData and SetObjectData parse tab-separated text into dictionaries keyed by ID.
 * startGame then instantiates the stage prefab for a number, computes the stage's world bounds,
 * attaches that number's sheet row and calls Stage.Init. Clear and startGame both destroy the
 * cached map and null m_stage, so the size properties fall back to zero while no stage exists.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// 스테이지 정보
/// </summary>
[System.Serializable]
public class StageData
{
    public int maxCitizenCount; // 최대 시민수
    public float difficulty;    // 총 난이도

    /// <summary>
    /// World-space corners of the map, written by startGame: MinPos is the stage's position, and
    /// MaxPos is that position plus the scaled grid extent.
    /// </summary>
    public Vector3 MinPos;
    public Vector3 MaxPos;

    public StageData(int maxCitizenCount, float difficulty)
    {
        this.difficulty = difficulty;
        this.maxCitizenCount = maxCitizenCount;
        MaxPos = Vector3.zero;
        MinPos = Vector3.zero;
    }
}

public class StageSheetData
{
    public int StageID;
    public StageManager.StageType Type;
    public int VehicleMax;
    public float VehicleTime;
    public float ClearTime;
    /// <summary>
    /// Read from column 6, which comes after ObjectiveCount in column 5, so the field order here
    /// differs from the table's column order.
    /// </summary>
    public int EnemyAmount;
    public int ObjectiveCount;
}

/// <summary>
/// Project RESCUE
/// Description:스테이지 정보/ 타일 데이터
/// </summary>
public class StageManager : Singleton<StageManager>
{
	private GameObject m_cachedMap;
	private Stage m_stage;

    //인터랙션 오브젝트 데이터
    Dictionary<int, InteractionObjectData> InterObjectDic = new Dictionary<int, InteractionObjectData>();

    Dictionary<int, StageSheetData> StageSheetDic = new Dictionary<int, StageSheetData>();

    public Stage CurrentStage
	{
		get
		{
			if (m_stage == null)
				return null;
			return m_stage;
		}
	}
	public int MapWidth
	{
		get
		{
			if (m_stage == null)
				return 0;
			return m_stage.Width;
		}
	}
	public int MapHeight
	{
		get
		{
			if (m_stage == null)
				return 0;
			return m_stage.Height;
		}
	}
	/// <summary>
	/// Each axis of the stage's TileSize is multiplied by the transform's lossy scale, so TileSize
	/// (1, 1) under a scale of (2, 0.5) gives (2, 0.5).
	/// </summary>
	public Vector2 TileSize
	{
		get
		{
			if (m_stage == null)
				return Vector2.zero;
			return new Vector2() {
			        x = m_stage.TileSize.x * m_stage.transform.lossyScale.x,
			        y = m_stage.TileSize.y * m_stage.transform.lossyScale.y
			};
		}
	}

	#region MB methods

	protected override void init()
	{
		m_stageDataList = new List<StageData>();
	}

    /// <summary>
    /// Does nothing unless a map exists. Otherwise it destroys each bunker's information object and
    /// recycles every EQUIP interaction object under the map's Objects child, using the object's
    /// own name as the pool key. Only then does it destroy the map and forget the stage. The map
    /// must have a child named Objects, because Find returns null otherwise.
    /// </summary>
    public void Clear()
    {
        if(m_cachedMap != null)
        {
            List<Bunker> bunkers = Stage.instance.bunkers;

            for(int i = 0; i < bunkers.Count; i++)
            {
                if(bunkers[i].bunkerInformation != null && bunkers[i].bunkerInformation.gameObject != null)
                    Destroy(bunkers[i].bunkerInformation.gameObject);
            }

            Transform objectsTF = CurrentStage.cachedTransform.Find("Objects");
            List<InteractionObject> objects = new List<InteractionObject>(objectsTF.GetComponentsInChildren<InteractionObject>());

            for(int i = 0; i < objects.Count; i++)
            {
                if(objects[i].InterType == InteractionObject.InteractionType.EQUIP)
                {
                    ObjectPool.Recycle(objects[i].name, objects[i].gameObject);
                }
            }

            Destroy(m_cachedMap);
            m_stage = null;
        }
    }

    /// <summary>
    /// 스테이지 생성
    /// </summary>
    public StageData startGame(int stageNumber)
	{
        // Destroys any previous map here. Unlike Clear, this path does not recycle EQUIP objects
        // or destroy bunker information objects.
        if (m_cachedMap != null)
        {
            Destroy(m_cachedMap);
            m_stage = null;
        }

        // Clears the "@DestroyedShelter" pool created in ResourcesManager.Init before the new map
        // is built.
        ObjectPool.Clear("@DestroyedShelter");

        // The prefab path is built from the number, so stage 3 loads Map/@Stage_3. Resources.Load
        // returns null when no such prefab exists.
        m_cachedMap = Instantiate(Resources.Load<GameObject>("Map/@Stage_" + stageNumber));
        m_stage = m_cachedMap.GetComponent<Stage>();
        FollowUItoRenderer.instance.setting(m_cachedMap.transform.GetChild(0));
        // StageData is a class, so stage refers to the Stage component's own object, and the
        // bounds set below change that object in place.
        StageData stage = m_stage.stageData;

        stage.MinPos = m_stage.transform.position;
        // Example: position (0, 0), TileSize (1, 0.5), Width 10 and Height 20 give MaxPos (10,
        // 10). The Vector2 becomes a Vector3 with z set to 0.
        stage.MaxPos = new Vector2(m_stage.transform.position.x + TileSize.x * m_stage.Width, m_stage.transform.position.y + TileSize.y * m_stage.Height);

        // Must be set before Init. GetStageSheetData returns null for a number with no sheet row,
        // so SetStageSheetData has to run before startGame.
        m_stage.SheetData = GetStageSheetData(stageNumber);
        m_stage.Init();
		
        return stage;
    }

    public void AddAmbulance(AMBSpawner amb)
    {
    }
    public Stage GetCurStage()
    {
        return m_stage;
    }
    #endregion // MB methods

    #region Private methods

    /// <summary>
    /// 인터렉션오브젝트 데이터를 가져온다
    /// </summary>
    public void SetObjectData(string contents)
    {
        // Each data row holds ID, name, interaction type and slash-separated floats, so
        // "1.5/2/0.25" becomes {1.5, 2, 0.25}. A later row with the same ID replaces the earlier
        // one. A malformed number makes Parse throw and stops the load part-way, keeping the rows
        // already stored. Text made only of line breaks trims to a single empty header row and
        // adds nothing.
        if(!string.IsNullOrEmpty(contents))
        {
            // Line breaks at the end of the text make no blank last row.
            string[] rows = contents.TrimEnd('\r', '\n').Split('\n');

            for(int i = 0; i < rows.Length; i++)
            {
                rows[i] = rows[i].Replace("\r", string.Empty);
            }

            // Starting at 1 skips the header.
            for(int i = 1; i < rows.Length; i++)
            {
                string[] row = rows[i].Split('\t');

                InteractionObjectData data = new InteractionObjectData();

                data.ObjectID = int.Parse(row[0]);
                data.ObjectName = row[1];
                data.Type = row[2].ToEnum<InteractionObject.InteractionType>(InteractionObject.InteractionType.EXPLOSIVE);

                string[] valueTxt = row[3].Split('/');
                // The table writes decimals with a point, whatever the device's culture.
                data.Values = valueTxt.Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();

                InterObjectDic[data.ObjectID] = data;
            }
        }
    }

    public void SetStageSheetData(string contents)
    {
        // Columns are StageID, stage type, VehicleMax, VehicleTime, ClearTime, ObjectiveCount and
        // EnemyAmount. A repeated StageID keeps the last row read.
        if (!string.IsNullOrEmpty(contents))
        {
            //엔터로 나누고 (끝의 줄바꿈은 빈 행을 만들지 않는다)
            string[] rows = contents.TrimEnd('\r', '\n').Split('\n');
            //엔터 제거
            for (int i = 0; i < rows.Length; i++)
            {
                rows[i] = rows[i].Replace("\r", string.Empty);
            }
            //0번째 행은 무시한다.
            for (int i = 1; i < rows.Length; i++)
            {
                //탭으로 나누고
                string[] row = rows[i].Split('\t');

                StageSheetData data = new StageSheetData();

                data.StageID = int.Parse(row[0]);
                data.Type = row[1].ToEnum<StageManager.StageType>(StageManager.StageType.NORMAL_RESCUE);
                data.VehicleMax = int.Parse(row[2]);
                data.VehicleTime = float.Parse(row[3], CultureInfo.InvariantCulture);
                data.ClearTime = float.Parse(row[4], CultureInfo.InvariantCulture);
                data.ObjectiveCount = int.Parse(row[5]);
                data.EnemyAmount = int.Parse(row[6]);

                StageSheetDic[data.StageID] = data;
            }
        }
    }


    /// <summary>
    /// Returns null for an unknown ID, including any lookup made before SetObjectData has run.
    /// </summary>
    public InteractionObjectData GetObjectData(int id)
    {
        if (InterObjectDic.ContainsKey(id))
            return InterObjectDic[id];

        return null;
    }

    public StageSheetData GetStageSheetData(int id)
    {
        if (StageSheetDic.ContainsKey(id))
            return StageSheetDic[id];

        return null;
    }

    #endregion

    #region Types declaration

    public enum StageType
    {
        NORMAL_RESCUE,
        SITIN_RESCUE,
        SCROLL_RESCUE,
    }

    #endregion

    /// <summary>
    /// Fields
    /// </summary>
    public StageType CurrentStageType;

    private List<StageData> m_stageDataList;
}
