/*
 * Loads the game's CSV data tables into keyed dictionaries that other code reads after startup.
 * LoadAll runs LoadTable once per table and indexes each row by its id field. LoadTable loads the
 * text asset, has ParseCsv split it, maps header columns to fields through CsvTitle attributes by
 * reflection, converts each cell to its field's type, and calls InitData on rows that derive from
 * BaseData. LoadAll has to run before any reader of the dictionaries, including
 * building_property_db_cs.Load, which looks rows up in m_entityDataDic.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using DorvoTo;
using UnityEngine;

/// <summary>
/// The game's data tables, read from Resources/Data/&lt;Table&gt; CSV files. The header row holds
/// the CsvTitle names; each row becomes one object whose fields are filled by their CsvTitle.
/// </summary>
public class GameDBConfig : NormalSingleton<GameDBConfig>
{
    public Dictionary<int, PlayerData> m_playerDataDic = new Dictionary<int, PlayerData>();
    public Dictionary<int, EntityData> m_entityDataDic = new Dictionary<int, EntityData>();
    public Dictionary<int, TutorialData> m_dicTutorialData = new Dictionary<int, TutorialData>();
    public Dictionary<uint, AudioData> m_dicAudioData = new Dictionary<uint, AudioData>();

    /// <summary>
    /// Each dictionary is cleared before it is refilled, so a second LoadAll replaces the data
    /// rather than adding to it; when two rows share a key, the indexer keeps the later row.
    /// </summary>
    public void LoadAll()
    {
        m_playerDataDic.Clear();
        foreach (PlayerData data in LoadTable<PlayerData>("PlayerData"))
        {
            m_playerDataDic[data.modelId] = data;
        }
        m_entityDataDic.Clear();
        foreach (EntityData data in LoadTable<EntityData>("EntityData"))
        {
            m_entityDataDic[data.modelId] = data;
        }
        m_dicTutorialData.Clear();
        foreach (TutorialData data in LoadTable<TutorialData>("TutorialData"))
        {
            m_dicTutorialData[data.id] = data;
        }
        m_dicAudioData.Clear();
        foreach (AudioData data in LoadTable<AudioData>("AudioData"))
        {
            m_dicAudioData[data.Id] = data;
        }
    }

    /// <summary>
    /// Reads Resources/Data/&lt;table&gt; into one T per row. Columns without a matching CsvTitle
    /// are skipped; an empty cell leaves the field at its default.
    /// </summary>
    public static List<T> LoadTable<T>(string table) where T : new()
    {
        List<T> rows = new List<T>();
        TextAsset asset = Resources.Load<TextAsset>("Data/" + table);
        if (asset == null)
        {
            Debug.LogError("table not found: Data/" + table);
            return rows;
        }
        // A leading byte order mark is stripped here, otherwise it would stick to the first header
        // title and that column would never match its CsvTitle.
        List<List<string>> lines = ParseCsv(asset.text.TrimStart('\uFEFF'));
        if (lines.Count == 0)
        {
            return rows;
        }

        List<string> header = lines[0];
        // columns[i] holds the field for header column i, or null when no field claims that title;
        // a field may list several titles, and if two fields claim one title, the field reflected
        // later wins.
        FieldInfo[] columns = new FieldInfo[header.Count];
        foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
        {
            CsvTitleAttribute attr = (CsvTitleAttribute)Attribute.GetCustomAttribute(field, typeof(CsvTitleAttribute));
            if (attr == null)
            {
                continue;
            }
            foreach (string title in attr.CsvTitle)
            {
                int index = header.IndexOf(title);
                if (index >= 0)
                {
                    columns[index] = field;
                }
            }
        }

        // Row 0 is the header, so data starts at 1; the row number in the error message counts
        // only non-blank lines, header included, because ParseCsv drops blank lines.
        for (int i = 1; i < lines.Count; i++)
        {
            List<string> cells = lines[i];
            T row = new T();
            // A row shorter than the header leaves its trailing fields at their defaults, and
            // cells past the header's width are ignored.
            for (int c = 0; c < columns.Length && c < cells.Count; c++)
            {
                if (columns[c] == null || cells[c].Length == 0)
                {
                    continue;
                }
                try
                {
                    // With the invariant culture, "1.5" reads as 1.5 whatever the device locale. A
                    // text like "abc" for an int field throws; the catch logs it and leaves that
                    // one field at its default, while the rest of the row still loads and the row
                    // is still added.
                    columns[c].SetValue(row, Convert.ChangeType(cells[c], columns[c].FieldType, CultureInfo.InvariantCulture));
                }
                catch (Exception)
                {
                    Debug.LogError(string.Format("Data/{0} row {1}: bad value '{2}' for {3}", table, i, cells[c], header[c]));
                }
            }
            BaseData baseData = row as BaseData;
            if (baseData != null)
            {
                // InitData runs only after every cell is set, so it can derive values from any
                // field of the row.
                baseData.InitData();
            }
            rows.Add(row);
        }
        return rows;
    }

    // Splits CSV text into rows of cells on line breaks and commas. Blank lines are skipped.
    private static List<List<string>> ParseCsv(string text)
    {
        List<List<string>> lines = new List<List<string>>();
        // Trimming each line and cell also removes the '\r' of Windows line ends; a comma always
        // separates cells, even inside quotes.
        foreach (string line in text.Split('\n'))
        {
            if (line.Trim().Length == 0)
            {
                continue;
            }
            List<string> cells = new List<string>();
            foreach (string cell in line.Split(','))
            {
                cells.Add(cell.Trim());
            }
            lines.Add(cells);
        }
        return lines;
    }
}
