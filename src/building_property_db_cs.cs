/*
 * Keeps shared tables on one partial class: map data, area world positions and area UI positions,
 * each in a dictionary keyed by int.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public partial class building_property_db_cs : NormalSingleton<building_property_db_cs>
{
        /// <summary>
        /// Starts empty; an indexer read of an absent key throws.
        /// </summary>
        public Dictionary<int, MapInfo> MapInfoDic = new Dictionary<int, MapInfo>();
        //记录每片区域的位置
        public Dictionary<int, Vector3>  areaPosDic= new Dictionary<int, Vector3>();

        //记录每片区域ui的位置
        public Dictionary<int, Vector3> areaUiShowPosDic = new Dictionary<int, Vector3>();
}
