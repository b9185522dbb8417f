/*
 * Plain data holders for a map. MapInfo holds building records in a dictionary keyed by int,
 * created empty for each instance. Each record has the building's model, its position on the X/Z
 * plane, its Y rotation and its gameplay values.
 */
using System.Collections.Generic;

/// <summary>
/// 地图信息 
/// </summary>
public class MapInfo
{
    public int mapId;
    public Dictionary<int, BuildingPropertyInfo> BuildingInfoList = new Dictionary<int, BuildingPropertyInfo>();
}

/// <summary>
/// 建筑物属性信息
/// </summary>
public class BuildingPropertyInfo
{
    public int modelId;         //模型的Id
    public string modelName;    //模型的名称
    public float posX;          //X坐标
    public float posZ;          //Z坐标
    public float rotY;          //朝向
    public int hp;              //生命值
    public int score;           //分数
    public int destroyPoint;
    public int people;          //人数 
    public int fire;            //火标

    /// <summary>
    /// The parameter order differs from the field order: destroyPoint comes sixth, before hp, so
    /// callers must pass the values in that order.
    /// </summary>
    public BuildingPropertyInfo(int modelId, string modelName, float posX, float posZ, float rotY, int destroyPoint, int hp, int score, int people, int fire)
    {
        this.modelId = modelId;
        this.modelName = modelName;
        this.posX = posX;
        this.posZ = posZ;
        this.rotY = rotY;
        this.hp = hp;
        this.score = score;
        this.destroyPoint = destroyPoint;
        this.people = people;
        this.fire = fire;
    }
}
