/*
 * Shares per-room map state as a dictionary of id lists and a progress counter, both reset
 * together by ClearAllMap.
 */
using System.Collections.Generic;
using DorvoTo;
using UnityEngine;


//用于标记当前房间地图刷新的情况，保存的是刷新到的块数
public class MapInfoManager : NormalSingleton<MapInfoManager>
{
    public Dictionary<int, List<int>> MapIdDic = new Dictionary<int, List<int>>();

    public int CurrentDestroyProgress = 0;

    public void ClearAllMap()
    {
        MapIdDic.Clear();
        CurrentDestroyProgress = 0;
    }


}
