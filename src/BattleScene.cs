/*
 * Runs the client battle scene. On entry it subscribes scene handlers to server and gameplay
 * events on the shared Messenger, spawns the static map buildings and starts entity updates. On
 * leave it removes each listener it added and stops those updates. Server entities entering the
 * area of interest are spawned through EntityManager and tracked in Entity_AOI_Info_Dic by entity
 * id, and later hp, speed, score, movement, death and reborn events use that table to find their
 * control. Map buildings sit in a separate per-map table, and all removals go through
 * DestroyEntity.
 */
using DG.Tweening;
using System.Collections.Generic;
using EnumDefine;
using KBEngine;
using UnityEngine;
using DorvoTo;
public class BattleScene : BaseScene
{

    /// <summary>
    /// Set by SetAsMainPlayer each time the local avatar is spawned or reborn, so it always points
    /// at the newest control instance.
    /// </summary>
    public PlayerControl MainPlayer;

    /// <summary>
    /// Server entity id to its spawned control; handlers ignore events whose id is not in here.
    /// </summary>
    public Dictionary<int, EntityBase> Entity_AOI_Info_Dic = new Dictionary<int, EntityBase>();

    public BattleGameState CurrentGameState;

    /// <summary>
    /// Map id to (building id within that map to control), filled by CreateMap and read when the
    /// server reports a building destroyed.
    /// </summary>
    private Dictionary<int, Dictionary<int, BuildingControl>> _buildingControlMapDic = new Dictionary<int, Dictionary<int, BuildingControl>>();

    /// <summary>
    /// This and the other _toGet fields are reused as out targets for TryGetValue, so their values
    /// mean nothing between calls.
    /// </summary>
    private List<int> _toGetBuildingIdList;

    private Dictionary<int, BuildingControl> _toGetBuildingControlDic;

    /// <summary>
    /// Stays false until five seconds after GAME_BEGIN; until then onEnterWorld also spawns
    /// entities that are not alive.
    /// </summary>
    private bool bIsGameStart;

    private Entity _toGetAiEntity;

    private EntityBase _toGetEntityBase;

    public override EnumSceneType SceneType
    {
        get { return EnumSceneType.BATTLE; }
    }

    public override void OnEnterScene()
    {
        NormalSingleton<Messenger>.Instance.AddEventListener<Entity>("set_position", SetBornPos);
        NormalSingleton<Messenger>.Instance.AddEventListener<Entity>("updatePosition", UpdatePosFromServer);
        NormalSingleton<Messenger>.Instance.AddEventListener<int, Vector3>("SyncRobotData", SyncRobotData);
        NormalSingleton<Messenger>.Instance.AddEventListener<Entity>("onEnterWorld",onEnterWorld);
        NormalSingleton<Messenger>.Instance.AddEventListener<Entity>("onLeaveWorld", onLeaveWorld);
        NormalSingleton<Messenger>.Instance.AddEventListener<Entity, int>("set_playerSpeed", OnPlayerSpeedChange);
        NormalSingleton<Messenger>.Instance.AddEventListener<Entity, int>("set_hp", OnEntityHpChange);
        NormalSingleton<Messenger>.Instance.AddEventListener<Entity,int>("set_score", OnPlayerScoreChange);
        NormalSingleton<Messenger>.Instance.AddEventListener<int>("onDisable", onDisable);
        NormalSingleton<Messenger>.Instance.AddEventListener<int>("onReborn", onReborn);
        NormalSingleton<Messenger>.Instance.AddEventListener<Entity, Vector3>("forceMov", forceMov);
        NormalSingleton<Messenger>.Instance.AddEventListener("onDirection", onRandomDirection);
        NormalSingleton<Messenger>.Instance.AddEventListener<Entity>("OnAccelerate", OnPlayerAccelerate);
        NormalSingleton<Messenger>.Instance.AddEventListener<Entity, Vector3>("forceRotate", forceRotate);
        NormalSingleton<Messenger>.Instance.AddEventListener<BuildingControl>("BuildingDestroyByPlayerHit",OnBuildingDestroyByHit);
        NormalSingleton<Messenger>.Instance.AddEventListener<int, int, int>("BuildingDestroyByServer", OnBuildingDestroyByServer);
        NormalSingleton<Messenger>.Instance.AddEventListener("GAME_BEGIN", OnGameBegin);

        // The dialog is shown and the map built before the replayed avatar and entity updates, so
        // the main player lands in an existing scene.
        MBSingleton<UGUIDialogManager>.Instance.GetInstance<DialogBattle>().ShowDlg(true);
        CreateMap();

        // An avatar stored before this scene's listeners existed is handled once here and then
        // cleared, so a later entry does not replay it.
        if (CustomDefine.ReEnterAvatar!=null)
        {
            onEnterWorld(CustomDefine.ReEnterAvatar);
            CustomDefine.ReEnterAvatar = null;
        }

        // Entity updates start last, after every listener is attached, so no update arrives before
        // its handler exists.
        MBSingleton<KBEManager>.Instance.BeginUpdateEntities();
    }


    /// <summary>
    /// Builds every map listed in MapIdDic and places map i at a reference position from
    /// areaPosDic. Buildings named in the map's list are spawned. Buildings that the map definition
    /// has but the list lacks get a ruin effect instead. If a listed id is missing from the
    /// definition, or a spawn returns null, the method returns at once, leaving the later maps
    /// unbuilt.
    /// </summary>
    void CreateMap()
    {
        if (null != NormalSingleton<MapInfoManager>.Instance.MapIdDic)
        {
            Dictionary<int, List<int>> mapDic = NormalSingleton<MapInfoManager>.Instance.MapIdDic;
            Dictionary<int, MapInfo> mapInfoDic = NormalSingleton<building_property_db_cs>.Instance.MapInfoDic;
            Dictionary<int, Vector3> posDic = NormalSingleton<building_property_db_cs>.Instance.areaPosDic;
            // Clearing first means a rebuild does not hit duplicate-key errors on Add below.
            _buildingControlMapDic.Clear();
            BuildingPropertyInfo toGetBuildingProp;
            int toFindMapId = -1;
            int mapCounter = 0;
            foreach (KeyValuePair<int,List<int>> entry in mapDic)
            {
                Dictionary<int, BuildingControl> tmpMapDic = new Dictionary<int, BuildingControl>();
                toFindMapId = entry.Key;
                // Position slot 4 is never used: at counter 4 the slot 5 position is taken
                // instead. So in iteration order, maps take areaPosDic[0], [1], [2], [3], then
                // [5], [6] and on.
                Vector3 toReferPos = (mapCounter == 4) ? posDic[(mapCounter += 2) - 1] : posDic[mapCounter++];
                // Starts with every building of the map definition; each spawned one is removed,
                // so what remains is only the buildings to show as ruins.
                List<int> unLoadBuildingIdList = new List<int>();
                foreach (var building in mapInfoDic[toFindMapId].BuildingInfoList)
                {
                    unLoadBuildingIdList.Add(building.Key);
                }

                foreach (var toLoadBuildingId in entry.Value)
                {
                    if (!mapInfoDic[toFindMapId].BuildingInfoList.ContainsKey(toLoadBuildingId))
                    {
                        Debug.Log("doesn contains" + toLoadBuildingId);
                        return;
                    }
                    else
                    {
                        unLoadBuildingIdList.Remove(toLoadBuildingId);
                        // The spawn point is the map's reference position plus the building's x/z
                        // offset at height 0. For example, reference (100,0,50) with offset (3,-2)
                        // gives (103,0,48). For map 2, building 15 the id is -(2*1000+15) = -2015.
                        toGetBuildingProp = mapInfoDic[toFindMapId].BuildingInfoList[toLoadBuildingId];
                        // Each map building gets its own id, negative so it never meets a server entity's id.
                        var newBuilding = (BuildingControl)MBSingleton<EntityManager>.Instance.AddEntityByType(toGetBuildingProp.modelId,
                                new Vector3(toReferPos.x+toGetBuildingProp.posX,0,toReferPos.z+toGetBuildingProp.posZ),
                                -(toFindMapId * 1000 + toLoadBuildingId),
                                toGetBuildingProp.rotY);

                        if (null==newBuilding)
                        {
                            return;
                        }
                        newBuilding.SetSelfInfoOnCreateMap(toFindMapId, toLoadBuildingId, toGetBuildingProp.people, toGetBuildingProp.fire);
                        tmpMapDic.Add(toLoadBuildingId,newBuilding);
                    }
                }
                _buildingControlMapDic.Add(toFindMapId, tmpMapDic);
                // Ruins use the same reference-plus-offset position as a spawned building would,
                // but create no entity.
                for (int i = 0; i < unLoadBuildingIdList.Count; i++)
                {
                    toGetBuildingProp = mapInfoDic[toFindMapId].BuildingInfoList[unLoadBuildingIdList[i]];
                    MBSingleton<ParticleManager>.Instance.PlayRuinEffect(new Vector3(toReferPos.x + toGetBuildingProp.posX, 0,
                                toReferPos.z + toGetBuildingProp.posZ));
                }



            }
        }
    }

    void OnGameBegin()
    {
        // The five-second delay keeps non-alive entities spawnable for a short while after the
        // game begins.
        DOVirtual.DelayedCall(5, delegate
         {
             bIsGameStart = true;
         });
    }

    /// <summary>
    /// The server class name picks the control type, and only Avatar and Building hp is applied;
    /// other classes are ignored.
    /// </summary>
    void OnEntityHpChange(Entity entity, int currentHp)
    {
        if (Entity_AOI_Info_Dic.TryGetValue(entity.id, out _toGetEntityBase))
        {
            if (entity.className=="Avatar")
            {
                (_toGetEntityBase as PlayerControl).SelfModel.Hp = currentHp;
            }
            else if(entity.className=="Building")
            {
                (_toGetEntityBase as BuildingControl).SelfModel.Hp = currentHp;
            }
        }
    }

    /// <summary>
    /// A building destroyed by a player hit counts as a death, so it gets the full explosion
    /// effects.
    /// </summary>
    public void OnBuildingDestroyByHit(BuildingControl building)
    {
        DestroyEntity(building,true);
    }

    /// <summary>
    /// The id is removed from MapIdDic so a later CreateMap treats the building as a ruin. The
    /// control is removed without death effects, and a ruin effect plays at its position. The
    /// progress value is stored even when the map or building is unknown.
    /// </summary>
    public void OnBuildingDestroyByServer(int mapId,int buildingId,int progress)
    {
        if (NormalSingleton<MapInfoManager>.Instance.MapIdDic.TryGetValue(mapId,out _toGetBuildingIdList) && _toGetBuildingIdList.Contains(buildingId))
        {
            _toGetBuildingIdList.Remove(buildingId);
        }
        if (_buildingControlMapDic.TryGetValue(mapId,out _toGetBuildingControlDic) && _toGetBuildingControlDic.ContainsKey(buildingId))
        {
            DestroyEntity(_toGetBuildingControlDic[buildingId],false);
            MBSingleton<ParticleManager>.Instance.PlayRuinEffect(_toGetBuildingControlDic[buildingId].transform.position);
        }
        NormalSingleton<MapInfoManager>.Instance.CurrentDestroyProgress = progress;
    }

    void OnPlayerSpeedChange(Entity player, int currentSpeed)
    {
        // The server sends speed scaled by 100, so 250 becomes 2.5.
        if (Entity_AOI_Info_Dic.TryGetValue(player.id, out _toGetEntityBase))
        {
            (_toGetEntityBase as PlayerControl).SelfModel.Speed = currentSpeed / 100f;
        }
    }

    void OnPlayerScoreChange(Entity player, int currentScore)
    {
        if (Entity_AOI_Info_Dic.TryGetValue(player.id, out _toGetEntityBase))
        {
            (_toGetEntityBase as PlayerControl).SelfModel.Score = currentScore;
        }
    }

    /// <summary>
    /// Marks the control as local, links it to its avatar, points the camera at it and broadcasts
    /// onGetMainPlayer. It also shows it in the transparent state for three seconds.
    /// </summary>
    public void SetAsMainPlayer(PlayerControl mainPlayer ,Avatar selfAvatar)
    {
        mainPlayer.IsMine = true;
        MainPlayer = mainPlayer;
        mainPlayer.SelfAvatar = selfAvatar;
        CustomDefine.SelfPlayerControl = mainPlayer;
        MBSingleton<BattleCameraFollow>.Instance.SetTarget(mainPlayer.transform);
        NormalSingleton<Messenger>.Instance.BroadCastEventMsg("onGetMainPlayer", mainPlayer);
        mainPlayer.ShowTransParentState(true);
        DOVirtual.DelayedCall(3, delegate
        {
            mainPlayer.ShowTransParentState(false);
        });
    }

    /// <summary>
    /// The same seventeen listeners added in OnEnterScene are removed here, so stale handlers do
    /// not run after the scene is gone.
    /// </summary>
    public override void OnLeaveScene()
    {

        NormalSingleton<Messenger>.Instance.RemoveEventListener<Entity>("set_position", SetBornPos);
        NormalSingleton<Messenger>.Instance.RemoveEventListener<int, Vector3>("SyncRobotData", SyncRobotData);
        NormalSingleton<Messenger>.Instance.RemoveEventListener<Entity>("updatePosition", UpdatePosFromServer);
        NormalSingleton<Messenger>.Instance.RemoveEventListener<Entity>("onEnterWorld", onEnterWorld);
        NormalSingleton<Messenger>.Instance.RemoveEventListener<Entity>("onLeaveWorld", onLeaveWorld);
        NormalSingleton<Messenger>.Instance.RemoveEventListener<Entity, int>("set_playerSpeed", OnPlayerSpeedChange);
        NormalSingleton<Messenger>.Instance.RemoveEventListener<Entity, Vector3>("forceMov", forceMov);
        NormalSingleton<Messenger>.Instance.RemoveEventListener<Entity, Vector3>("forceRotate", forceRotate);
        NormalSingleton<Messenger>.Instance.RemoveEventListener<Entity>("OnAccelerate", OnPlayerAccelerate);
        NormalSingleton<Messenger>.Instance.RemoveEventListener<int, int, int>("BuildingDestroyByServer", OnBuildingDestroyByServer);
        NormalSingleton<Messenger>.Instance.RemoveEventListener<Entity, int>("set_hp", OnEntityHpChange);
        NormalSingleton<Messenger>.Instance.RemoveEventListener<Entity, int>("set_score",OnPlayerScoreChange);
        NormalSingleton<Messenger>.Instance.RemoveEventListener<int>("onDisable", onDisable);
        NormalSingleton<Messenger>.Instance.RemoveEventListener<int>("onReborn", onReborn);
        NormalSingleton<Messenger>.Instance.RemoveEventListener("onDirection", onRandomDirection);
        NormalSingleton<Messenger>.Instance.RemoveEventListener<BuildingControl>("BuildingDestroyByPlayerHit", OnBuildingDestroyByHit);
        NormalSingleton<Messenger>.Instance.RemoveEventListener("GAME_BEGIN", OnGameBegin);

        MBSingleton<KBEManager>.Instance.StopUpdateEntities();
    }

    #region __HandleOperation__
    public void onRandomDirection()
    {
        // Acts on the local player only, whatever entity the event came from.
        CustomDefine.SelfPlayerControl.OnRandomRotateOnHit();
    }

    public void forceMov(Entity entity, Vector3 destPos)
    {
        if (Entity_AOI_Info_Dic.ContainsKey(entity.id))
        {
            (Entity_AOI_Info_Dic[entity.id] as PlayerControl).ForceMov(destPos);
        }
    }

    public void OnPlayerAccelerate(Entity entity)
    {
        if (Entity_AOI_Info_Dic.ContainsKey(entity.id))
        {
            (Entity_AOI_Info_Dic[entity.id] as PlayerControl).OnPlayerAccelerate();
        }
    }

    public void forceRotate(Entity entity, Vector3 desRot)
    {
        // The target yaw is turned into a count of quarter turns by truncation. For example, 270
        // gives 3 and 135 gives 1.
        if (Entity_AOI_Info_Dic.ContainsKey(entity.id))
        {
            (Entity_AOI_Info_Dic[entity.id] as PlayerControl).forceRotate((int)(desRot.y / 90.0f));
        }
    }
    #endregion




    public void onLeaveWorld(Entity entity)
    {
        // Robots and the local player are never removed on leaving the area of interest, so their
        // controls stay in place.
        if (entity.isRobot||entity.isPlayer())
        {
            return;
        }

        if (Entity_AOI_Info_Dic.ContainsKey(entity.id))
        {
            DestroyEntity(Entity_AOI_Info_Dic[entity.id], false);
            Entity_AOI_Info_Dic.Remove(entity.id);
        }
    }

    /// <summary>
    /// Spawns a control for a new server entity with yaw 0; later position events set its real
    /// transform. Ids already tracked are ignored, so a repeated enter does not spawn twice.
    /// </summary>
    public void onEnterWorld(Entity entity)
    {
        if (bIsGameStart&&!entity.isAlive)
        {
            return;
        }
        if (Entity_AOI_Info_Dic.ContainsKey(entity.id))
        {
            return;
        }

        EntityBase newComeEntity = MBSingleton<EntityManager>.Instance.AddEntityByType(entity.modelId,entity.position,entity.id,0,entity);

        if (null==newComeEntity)
        {
            return;
        }
        // The entity is registered before the Avatar setup, so the main-player broadcast in
        // SetAsMainPlayer already sees it in the table.
        Entity_AOI_Info_Dic[entity.id] = newComeEntity;

        if(entity.className.Equals("Building"))
        {

        }
        else if (entity.className.Equals("Avatar"))
        {
            Avatar curAvatar = entity as Avatar;
            PlayerControl tmpPlayer = newComeEntity as PlayerControl;
            tmpPlayer.SetPlayerNickName(curAvatar.playerName);
            if (curAvatar.isPlayer())
            {
                SetAsMainPlayer(tmpPlayer,curAvatar);
            }

        }
    }

    private void SyncRobotData(int entityId,Vector3 aiTransInfo)
    {
        // Robot x and z arrive scaled by 100 (1250 becomes 12.5), the height is forced to 0, and y
        // is used as the yaw in degrees.
        if (Entity_AOI_Info_Dic.TryGetValue(entityId, out _toGetEntityBase))
        {
            (_toGetEntityBase as PlayerControl).SetDesTransformInfo(new Vector3(aiTransInfo.x / 100f, 0, aiTransInfo.z / 100f),
                new Vector3(0, aiTransInfo.y, 0));

        }
    }

    private void UpdatePosFromServer(Entity entity)
    {
        // Robots move only through SyncRobotData, and the local player is skipped because its
        // movement is driven on this client.
        if (entity.isRobot)
        {
            return;
        }
        if (Entity_AOI_Info_Dic.TryGetValue(entity.id, out _toGetEntityBase))
        {
            if (entity.isPlayer())
            {
                return;
            }
            // Remote avatars get a target to move toward, while other entities are placed
            // directly.
            if (entity.className.Equals("Avatar"))
            {
                (_toGetEntityBase as PlayerControl).SetDesTransformInfo(entity.position, entity.direction);
            }
            else
            {
                _toGetEntityBase.transform.position = entity.position;
                _toGetEntityBase.transform.rotation = Quaternion.Euler(entity.direction);
            }
        }

    }

    //玩家设置出生点
    private void SetBornPos(Entity entity)
    {
        // Avatars get their spawn transform through SetOriginalInfo, and other entities are placed
        // directly.
        if (Entity_AOI_Info_Dic.TryGetValue(entity.id,out _toGetEntityBase))
        {
            if(entity.className.Equals("Avatar"))
            {
                (_toGetEntityBase as PlayerControl).SetOriginalInfo(entity.position, entity.direction);
            }
            else
            {
                _toGetEntityBase.transform.position = entity.position;
                _toGetEntityBase.transform.rotation = Quaternion.Euler(entity.direction);
            }
        }
    }

    //玩家死亡广播
    public void onDisable(int toDisablEntityId)
    {
        // The entry stays in Entity_AOI_Info_Dic after destruction, which onReborn relies on to
        // find the dead player's data.
        if(Entity_AOI_Info_Dic.ContainsKey(toDisablEntityId))
        {
            EntityBase toDestroyEntity = Entity_AOI_Info_Dic[toDisablEntityId];

            //如果是中心建筑被摧毁，则标记为中心建筑
            if(toDestroyEntity.ModelId.Equals(0))
            {
                toDestroyEntity.SelfEntityType = EntityType.CenterBuilding;
            }

            DestroyEntity(toDestroyEntity,true);
        }
        
    }

    //玩家重生广播
    public void onReborn(int toRebornEntityId)
    {

        if (!Entity_AOI_Info_Dic.ContainsKey(toRebornEntityId))
        {
            return;
        }
        // Only player controls can be reborn; any other entity type stops here.
        PlayerControl newComePlayerInfo = Entity_AOI_Info_Dic[toRebornEntityId] as PlayerControl;
        if(null==newComePlayerInfo)
        {
            return;
        }
        EntityManager entityMgr = MBSingleton<EntityManager>.Instance;

        if(null==entityMgr)
        {
            return;
        }

        // The new control reuses the old one's model, position, yaw and avatar under the same id,
        // so later events keep finding it.
        PlayerControl rebornEntity = entityMgr.AddEntityByType(newComePlayerInfo.ModelId,
                                                                newComePlayerInfo.transform.position,
                                                                toRebornEntityId,
                                                                newComePlayerInfo.transform.rotation.eulerAngles.y
                                                                , newComePlayerInfo.SelfAvatar) as PlayerControl;
        if(null==rebornEntity)
        {
            return;
        }

        // The reborn control replaces the dead one under the same key.
        Entity_AOI_Info_Dic[toRebornEntityId] = rebornEntity;
        rebornEntity.SetPlayerNickName(newComePlayerInfo.SelfAvatar.playerName);
        if(newComePlayerInfo.SelfAvatar.isPlayer())
        {
            SetAsMainPlayer(rebornEntity, newComePlayerInfo.SelfAvatar);
        }

    }

    /// <summary>
    /// 销毁物体
    /// </summary>
    public void DestroyEntity(EntityBase toDestroyEntity,bool bIsEntityDeath)
    {
        // IsMine is read before removal, while the control is still intact.
        bool isMainPlayer = toDestroyEntity.IsMine;
        // When EntityManager does not remove the id, the object is only deactivated.
        if(MBSingleton<EntityManager>.Instance.RemoveEntityById(toDestroyEntity.Id))
        {
        }
        else
        {
            toDestroyEntity.gameObject.SetActive(false);
        }

        // Removals that are not deaths, such as leaving the area or a server building removal,
        // skip every effect below.
        if (bIsEntityDeath)
        {
            MBSingleton<ParticleManager>.Instance.PlayExplosionEffect(toDestroyEntity.SelfEntityType,toDestroyEntity.transform.position);
            if (toDestroyEntity.SelfEntityType.Equals(EntityType.Building))
            {
                BuildingControl curEntity = toDestroyEntity as BuildingControl;
                int containsPeople = curEntity.SelfModel.ContainsPeople;
                // The extra building effects play only when the building held people.
                if (containsPeople > 0)
                {
                    MBSingleton<ParticleManager>.Instance.PlayBuildingDestroyEffect(containsPeople, curEntity.SelfModel.DestroyFire,
                                                                                    curEntity.transform.position);

                    MBSingleton<ParticleManager>.Instance.PlayExtraExplosionEffect(EntityType.Building, toDestroyEntity.transform.position);
                }
            }
            else if (toDestroyEntity.SelfEntityType.Equals(EntityType.Monster))
            {
                MBSingleton<HQAudioPlayer>.Instance.PlaySoundById(10008u);
            }


            //如果销毁的是自己，则弹出死亡面板
            if (isMainPlayer)
            {
                MBSingleton<UGUIDialogManager>.Instance.GetInstance<DialogBattle>().ShowDeathPanel();
            }
        }
    }
}
