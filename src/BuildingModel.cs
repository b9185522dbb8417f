using UnityEngine;

public class BuildingModel
{
    public int BuildingName;//建筑名子
    public int ContainsPeople;//包含人数
    public int DestroyFire;//起火点
    /// <summary>
    /// Defaults to 10 unless the creator assigns another value.
    /// </summary>
    public int Hp = 10;//血量
    public int SelfMapId;//属于地图Id
    public int SelfBuildingIndex;//属于父节点下的第几个子节点
}
