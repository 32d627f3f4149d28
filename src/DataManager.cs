using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System.Xml.Serialization;
using Newtonsoft.Json;

public class DataManager : Singleton<DataManager> {
    private const string m_documentHash = "YOUR_SPREADSHEET_ID";

    private Dictionary<int, bool> m_dicCoroutine;
    public static bool isLoaded = false;

    private enum DocumentType{
        StageObject, 
        Stage, 
        Item, 
        Length
    }

    private Dictionary<DocumentType, string> m_gidDictionary;
    
    public static string skillDataString;

    // Use this for initialization
    public DataManager()
    {
        m_dicCoroutine = new Dictionary<int, bool>();
        m_gidDictionary = new Dictionary<DocumentType, string> { 
            { DocumentType.StageObject, "0" }, 
            { DocumentType.Stage, "95457353"}, 
            { DocumentType.Item, "1472434761"}};
    }

    private string getDocumentExportURL(string fileID)
    {
        string url = "https://docs.google.com/a/studio.example/spreadsheets/d/" + m_documentHash +
                     "/export?format=tsv&id=" + m_documentHash +
                     "&gid=" + fileID;

        return url;
    }

    public void LoadData()
    {
        if (isInternetConnection())
        {
            for (int i = 0; i < (int)DocumentType.Length; i++)
            {
                StartCoroutine(loadDocsData((DocumentType)i));
                m_dicCoroutine.Add(i, false);
            }
        }else
        {
            allLoadedEvent();
        }
    }

    private void finishLoad(DocumentType type)
    {
        m_dicCoroutine.Remove((int)type);
        if (m_dicCoroutine.Count <= 0)
        {
            allLoadedEvent();
        }
    }

    private void allLoadedEvent()
    {
        for (int i = 0; i < (int)DocumentType.Length; i++)
        {
            string path = Application.persistentDataPath + "/Data/" + ((DocumentType)i).ToString() + ".txt";
            
            // A table never downloaded (offline at the first start) is read as empty.
            String tableText = File.Exists(path) ? File.ReadAllText(path) : string.Empty;
            switch (i)
            {
                case (int)DocumentType.StageObject:
                    StageManager.Instance.SetObjectData(tableText);
                    break;
                case (int)DocumentType.Stage:
                    StageManager.Instance.SetStageSheetData(tableText);
                    break;
                case (int)DocumentType.Item:
                    ItemManager.Instance.SetData(tableText);
                    break;
            }
        }
        isLoaded = true;
    }

    private IEnumerator loadDocsData(DocumentType type)
    {
        WWW www = new WWW(getDocumentExportURL(m_gidDictionary[type]));

        yield return www;

        // A failed download keeps the table cached by an earlier one.
        if (string.IsNullOrEmpty(www.error))
        {
            writeDataToTextAsset(www.text, "/Data/" + type.ToString());
        }

        finishLoad(type);
    }

    public void writeDataToTextAsset(string str, string uniquePath)
    {
        string path = Application.persistentDataPath + uniquePath;
        string filePath = path + ".txt";

        if (!File.Exists(path) && !Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }
        
        File.WriteAllText(filePath, str);        
    }

    private void writeDataToResourcesPathForEditor(string str, string uniquePath)
    {
        string path = Application.dataPath + uniquePath + ".txt";
        
        File.WriteAllText(path, str);
        #if UNITY_EDITOR
        UnityEditor.AssetDatabase.Refresh();
        #endif
    }

    public static bool isInternetConnection()
    {
        bool isConnection = false;
        if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork || Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            isConnection = true;
        }

        return isConnection;
    }

    public static int[] getSplitIntData(string baseStringData, string prefix)
    {
        string[] lines = baseStringData.Split('\n');

        string[] row = null;
        int[] data = null;
        for (int i = 1; i < lines.Length; i++)
        {
            row = lines[i].Split('\t');
            if (row[0] == prefix)
            {
                data = new int[row.Length - 1];
                for (int j = 1; j < row.Length; j++)
                {
                    data[j-1] = int.Parse(row[j]);
                }

                break;
            }
        }

        return data;
    }

    public static float[] getSplitFloatData(string baseStringData, string prefix)
    {
        string[] lines = baseStringData.Split('\n');

        string[] row = null;
        float[] data = null;
        for (int i = 1; i < lines.Length; i++)
        {
            row = lines[i].Split('\t');
            if (row[0] == prefix)
            {
                data = new float[row.Length - 1];
                for (int j = 1; j < row.Length; j++)
                {
                    data[j - 1] = float.Parse(row[j], System.Globalization.CultureInfo.InvariantCulture);
                }
                break;
            }
        }

        return data;
    }
}
