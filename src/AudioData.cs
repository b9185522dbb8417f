/*
 * Holds one audio row; CsvTitle ties each field to the CSV column heading it is read from.
 */
using UnityEngine;
using DorvoTo;
using System;

[Serializable]
public class AudioData
{
    [DorvoTo.CsvTitle("MusicId")]
    public uint Id;             //音乐id
    [DorvoTo.CsvTitle("Name")]
    public string Name;         //音乐名
}
