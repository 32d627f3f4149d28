using UnityEngine;

/// <summary>
///     구글 스프레드 시트로부터 레벨 데이터를 TSV 로 다운로드 하는 툴 오브젝트 입니다.
/// </summary>
public class LevelDownloader : TSVTableBase
{
    private static LevelDownloader m_instance;
    public string[] MapIDs;

    public static LevelDownloader instance
    {
        get { return m_instance; }
    }

    /// <summary>
    /// Runs when the component is added or reset in the editor. The URL ends at gid=, so a sheet id
    /// is appended per map.
    /// </summary>
    void Reset()
    {
        MapIDs = new string[] { "0" };

        string sId = "YOUR_SPREADSHEET_ID";

        url = "https://docs.google.com/spreadsheets/d/" + sId + "/" + "export?format=tsv&id=" + sId + "&gid=";
    }

    protected override void applyTable()
    {
    }

    void Start()
    {

    }
    void Update()
    {

    }
}
