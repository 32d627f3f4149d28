/*
 * Builds a lookup from a text key to its strings in three languages, parsed from tab-separated
 * lines. The text comes from SetCSV or from the "I18N" resource read as UTF-8 on first access to
 * LanguageBag; if none was set, Load falls back to the "texts" resource. Load parses only once
 * until SetCSV clears the loaded flag.
 */
using UnityEngine;
using System;
using System.Collections.Generic;



public class I18NCSVParser {
	public class LanguageData {
		public string english;
		public string korean;
		public string japanese;

		public LanguageData(string eng, string kor, string jap)
		{
			english = eng;
			korean = kor;
			japanese = jap;
		}
	}

	private const string FILE_NAME = "texts";
    private static bool isLoad = false;
    private static string m_csvText;

    private static I18NCSVParser m_instance = null;

    protected I18NCSVParser()
    {
        Load();
    }

	public static void SetCSV(string text)
	{
		m_csvText = text;
		// Clearing the flag makes the next Load throw away the current entries and parse this
		// text.
		isLoad = false;
	}

    public static I18NCSVParser Instance
	{
		get
		{
			if(m_instance == null)
			{
				m_instance = new I18NCSVParser();
			}

			return m_instance;
		}
	}

    private static Dictionary<string, LanguageData> m_languageBag = null;
    public static Dictionary<string, LanguageData> LanguageBag
    {
		get
		{
			if(m_languageBag == null)
			{
				m_languageBag = new Dictionary<string, LanguageData>();

				TextAsset file = Resources.Load("I18N") as TextAsset;

				string csvText = System.Text.Encoding.UTF8.GetString(file.bytes);

				SetCSV(csvText);

				I18NCSVParser.Instance.Load();
			}

			return m_languageBag;
		}
    }

	public static Dictionary<int, int> MaterialBag = new Dictionary<int, int>();

	public void Load()
	{
		if(!isLoad)
		{
			LanguageBag.Clear();

			if(m_csvText == null)
			{
				TextAsset file = (TextAsset)Resources.Load(FILE_NAME);
				m_csvText = file.text;
			}

			if(m_csvText == null) throw new Exception("no i18n data");

			// Lines are split on '\n' alone and columns on tabs. A line "key\tA\tB\tC" maps key to
			// english A, korean B, japanese C.
			var lines = m_csvText.Split(new char[] {'\n'});

			for(int i = 0; i < lines.Length; i ++)
			{
				var cols = lines[i].Split(new char[] { '\t' });

				try
				{
					for(int j = 1; j < cols.Length; j ++)
					{
						cols[j] = CreateMultiLine(cols[j]);
					}

					// A line with fewer than four columns, or a key already present, throws here.
					// The empty catch skips that line and parsing goes on.
					LanguageBag.Add(cols[0], new LanguageData(cols[1], cols[2], cols[3]));
				}
				catch
				{

				}
			}

			isLoad = true;
		}
	}

	private string CreateMultiLine(string text)
	{
		var result = text;

		// Turns each literal backslash-n pair into a real newline, so one cell can hold several
		// lines.
		while(result.Contains("\\n"))
			result = result.Replace("\\n", "\n");

		return result;
	}
}
