/*
 * Maps one row of entity CSV data onto public fields, each bound to its column header by CsvTitle,
 * and reports its kind as DataType.EntityData through the dataType override.
 */
using DorvoTo;
using UnityEngine;

public class EntityData : BaseData
{
    [CsvTitle("ModelId")]
    public int modelId;
    [CsvTitle("modelName")]
    public string modelName;

    [CsvTitle("scaleXZ")]
    public float scaleXZ;
    [CsvTitle("score")]
    public int score;
    [CsvTitle("destroyPoint")]
    public int destroyPoint;
    [CsvTitle("hp")]
    public int hp;
    [CsvTitle("people")]
    public int people;
    [CsvTitle("fire")]
    public int fire;

    public EntityData() : base()
    {

    }

    public override DataType dataType
    {
        get
        {
            return DataType.EntityData;
        }
    }
}
