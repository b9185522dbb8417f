/*
 * A serializable row pairing a UI sound type with its sound file path, each read from a titled CSV
 * column.
 */
using UnityEngine;

namespace DorvoTo
{
    [System.Serializable]
    public class UISoundInfo
    {
        [CsvTitleAttribute("音效类型")]
        public string type = string.Empty;
        [CsvTitleAttribute("声音文件")]
        public string soundPath = string.Empty;
    }
}
