using DorvoTo;
using UnityEngine;

public partial class building_property_db_cs
{
    // One row of MapData.csv: a building of a map, placed relative to the map's area.
    private class MapRow
    {
        [CsvTitle("mapId")]
        public int mapId;
        [CsvTitle("buildingId")]
        public int buildingId;
        [CsvTitle("modelId")]
        public int modelId;
        [CsvTitle("posX")]
        public float posX;
        [CsvTitle("posZ")]
        public float posZ;
        [CsvTitle("rotY")]
        public float rotY;
    }

    // One row of AreaData.csv: where an area lies in the world.
    private class AreaRow
    {
        [CsvTitle("areaId")]
        public int areaId;
        [CsvTitle("posX")]
        public float posX;
        [CsvTitle("posZ")]
        public float posZ;
    }

    /// <summary>
    /// Fills the maps and areas. The entity table must be loaded first: a building takes its
    /// model name, hp, score and the rest from the entity row of its modelId.
    /// </summary>
    public void Load()
    {
        MapInfoDic.Clear();
        foreach (MapRow row in GameDBConfig.LoadTable<MapRow>("MapData"))
        {
            EntityData entity;
            if (!GameDBConfig.Instance.m_entityDataDic.TryGetValue(row.modelId, out entity))
            {
                Debug.LogError("MapData: no entity data for modelId " + row.modelId);
                continue;
            }
            MapInfo mapInfo;
            if (!MapInfoDic.TryGetValue(row.mapId, out mapInfo))
            {
                mapInfo = new MapInfo { mapId = row.mapId };
                MapInfoDic[row.mapId] = mapInfo;
            }
            mapInfo.BuildingInfoList[row.buildingId] = new BuildingPropertyInfo(entity.modelId, entity.modelName,
                row.posX, row.posZ, row.rotY, entity.destroyPoint, entity.hp, entity.score, entity.people, entity.fire);
        }

        areaPosDic.Clear();
        foreach (AreaRow row in GameDBConfig.LoadTable<AreaRow>("AreaData"))
        {
            areaPosDic[row.areaId] = new Vector3(row.posX, 0, row.posZ);
        }
    }
}
