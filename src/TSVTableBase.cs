using System.Collections;
using UnityEngine;

/// <summary>
///     스프레드 시트에서 TSV 테이블을 받아오는 기본 클래스입니다.
/// url ends where a sheet id goes (for example "...&gid="); download fetches url + id for each id,
/// keeps the texts in tables (same order as the ids) and then calls applyTable.
/// </summary>
public class TSVTableBase : MonoBehaviour
{
    public string url;

    protected string[] tables;

    public void download(params string[] ids)
    {
        StartCoroutine(_download(ids));
    }

    IEnumerator _download(string[] ids)
    {
        string[] texts = new string[ids.Length];
        for (int i = 0; i < ids.Length; i++)
        {
            WWW www = new WWW(url + ids[i]);
            yield return www;
            texts[i] = www.text;
        }

        tables = texts;
        applyTable();
    }

    protected virtual void applyTable()
    {
    }
}
