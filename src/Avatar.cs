/*
 * Client side of the game's player entity. Request methods send a call by method name to the
 * server's base or cell part, and the methods the server calls on this client, together with the
 * property setters, pass their arguments on as named out-events. showDestroyMsg is the one
 * exception: it goes through the Messenger broadcast instead. When the entity is the local player,
 * it registers itself as CustomDefine.SelfAvatar. Lists of ranked entity ids become rank rows by
 * looking each id up among the entities this client knows.
 */
using System;
using System.Collections.Generic;
using KBEngine;
using UnityEngine;

/// <summary>
/// The player's (or a robot's) entity. Requests go to the server; the server's client methods and
/// property changes are handed to KBEManager as out-events with the handlers' arguments.
/// </summary>
public class Avatar : Entity
{
    /// <summary>
    /// Synced properties. The set_ methods below read these fields, so they fire with the value
    /// already stored.
    /// </summary>
    public string playerName;
    public int Gold;
    public int Hp;
    public int Score;
    public int Speed;

    /// <summary>
    /// Only the local player's entity becomes SelfAvatar; robots and other players leave it
    /// untouched.
    /// </summary>
    public override void __init__()
    {
        if (isPlayer())
        {
            CustomDefine.SelfAvatar = this;
        }
    }

    #region requests
    public void reqMatch(string name, int carModelId, int monsterModelId)
    {
        // baseCall sends the call to the entity's base part by name, so the name and argument
        // order must match the server's definition.
        baseCall("reqMatch", name, carModelId, monsterModelId);
    }

    public void BuyAvatar(int modelId)
    {
        baseCall("BuyAvatar", modelId);
    }

    public void reqCheckCollision(int entityId, int mapId, int buildingIndex)
    {
        // cellCall goes to the cell part instead of the base part, unlike the base requests around
        // it.
        cellCall("reqCheckCollision", entityId, mapId, buildingIndex);
    }

    public void reqAccelerate()
    {
        cellCall("reqAccelerate");
    }

    public void onBackToMain()
    {
        baseCall("onBackToMain");
    }

    public void finishRating()
    {
        baseCall("finishRating");
    }

    public void newPlayerReward()
    {
        baseCall("newPlayerReward");
    }
    #endregion

    #region property changes
    /// <summary>
    /// Unlike the other setters, the gold event carries only the value and not the entity, so its
    /// handlers cannot tell which avatar changed.
    /// </summary>
    public void set_Gold()
    {
        KBEngine.Event.fireOut("set_gold", Gold);
    }

    public void set_Hp()
    {
        KBEngine.Event.fireOut("set_hp", this, Hp);
    }

    public void set_Speed()
    {
        KBEngine.Event.fireOut("set_playerSpeed", this, Speed);
    }

    public void set_Score()
    {
        KBEngine.Event.fireOut("set_score", this, Score);
    }
    #endregion

    #region client methods
    public void matchResult(int resultId, Dictionary<int, List<int>> mapIdDic)
    {
        KBEngine.Event.fireOut("matchResult", resultId, mapIdDic);
    }

    public void matchFail()
    {
        KBEngine.Event.fireOut("matchFail");
    }

    public void onReqAvatarList(List<int> ownPlayerList)
    {
        KBEngine.Event.fireOut("onReqAvatarList", ownPlayerList);
    }

    public void onBuyAvatar(int resultId, List<int> ownPlayerList)
    {
        KBEngine.Event.fireOut("onBuyAvatar", resultId, ownPlayerList);
    }

    public void setGameTime(Int16 time)
    {
        KBEngine.Event.fireOut("setGameTime", time);
    }

    // The teams come as entity ids in rank order; the rows are built from those entities.
    public void onGameOver(int winnerTeamType, int gold, List<int> monsterTeamIds, List<int> carTeamIds)
    {
        // Winner team and gold pass through unchanged; both team lists are turned into rank rows
        // in the order the server sent them.
        GameResult result = new GameResult(winnerTeamType, ToRankInfos(monsterTeamIds), ToRankInfos(carTeamIds), gold);
        KBEngine.Event.fireOut("onGameOver", result);
    }

    public void notifyGameOver(int resultTeam)
    {
        KBEngine.Event.fireOut("notifyGameOver", resultTeam);
    }

    public void reEnterWorld(Dictionary<int, List<int>> mapIdDic)
    {
        KBEngine.Event.fireOut("reEnterWorld", this, mapIdDic);
    }

    public void showKillerMsg(string killerName, int killerTeamType, string victimName, int victimTeamType)
    {
        KBEngine.Event.fireOut("showKillerMsg", killerName, killerTeamType, victimName, victimTeamType);
    }

    public void showDestroyMsg(string msg)
    {
        // This result is not an out-event; it goes straight to the Messenger broadcast under the
        // same name.
        NormalSingleton<Messenger>.Instance.BroadCastEventMsg("showDestroyMsg", msg);
    }

    public void forceMov(Vector3 destPos)
    {
        KBEngine.Event.fireOut("forceMov", this, destPos);
    }

    public void forceRotate(Vector3 desRotation)
    {
        KBEngine.Event.fireOut("forceRotate", this, desRotation);
    }

    // All players' entity ids, best score first.
    public void refreshRankInfo(List<int> rankedIds)
    {
        KBEngine.Event.fireOut("refreshRankInfo", ToRankInfos(rankedIds));
    }

    public void SyncRobotData(Int32 entityId, Int32 posX, Int32 posZ, Int32 rotY)
    {
        KBEngine.Event.fireOut("SyncRobotData", entityId, posX, posZ, rotY);
    }

    public void BuildingDestroyByServer(int mapId, int buildingId, int progress)
    {
        KBEngine.Event.fireOut("BuildingDestroyByServer", mapId, buildingId, progress);
    }

    public void areaDestroyMsg(List<int> destroyMapList)
    {
        KBEngine.Event.fireOut("areaDestroyMsg", destroyMapList);
    }

    // Parallel lists: monster model ids and their x / z positions.
    public void broadcastMonsterPos(List<int> modelIds, List<float> posX, List<float> posZ)
    {
        List<MonsterPosInfo> infos = new List<MonsterPosInfo>();
        // The loop stops at the shortest list, so extra entries are dropped: 3 model ids with only
        // 2 x values give 2 infos. The y coordinate is always 0.
        for (int i = 0; i < modelIds.Count && i < posX.Count && i < posZ.Count; i++)
        {
            infos.Add(new MonsterPosInfo(modelIds[i], new Vector3(posX[i], 0, posZ[i])));
        }
        KBEngine.Event.fireOut("broadcastMonsterPos", infos);
    }

    public void notifyRoomMaster()
    {
        KBEngine.Event.fireOut("notifyRoomMaster");
    }

    public void BroadCastProtectWallDestroyMsg()
    {
        KBEngine.Event.fireOut("BroadCastProtectWallDestroyMsg");
    }

    public void onDisable(Int32 entityId)
    {
        KBEngine.Event.fireOut("onDisable", entityId);
    }

    public void onReborn(Int32 entityId)
    {
        KBEngine.Event.fireOut("onReborn", entityId);
    }

    public void onReconnect()
    {
        // The flag is set before the event fires, so handlers of onReconnect already see
        // NeedReconnect as true.
        CustomDefine.NeedReconnect = true;
        KBEngine.Event.fireOut("onReconnect");
    }

    public void OnAccelerate()
    {
        KBEngine.Event.fireOut("OnAccelerate", this);
    }

    public void onDirection()
    {
        KBEngine.Event.fireOut("onDirection");
    }

    public void ReqSayHello(string receivedData)
    {
        KBEngine.Event.fireOut("ReqSayHello", receivedData);
    }
    #endregion

    /// <summary>
    /// Ranks are zero-based positions among the rows kept, so skipped ids leave no gap. For
    /// example, ids [5, 9, 7] with 9 unknown give 5 rank 0 and 7 rank 1.
    /// </summary>
    private List<PlayerRankInfo> ToRankInfos(List<int> rankedIds)
    {
        List<PlayerRankInfo> infos = new List<PlayerRankInfo>();
        foreach (int entityId in rankedIds)
        {
            // The result is null both when the id is not known here and when it is not an Avatar;
            // either way the id is skipped.
            Avatar avatar = KBEngineApp.app.findEntity(entityId) as Avatar;
            if (avatar == null)
            {
                continue;
            }
            infos.Add(new PlayerRankInfo
            {
                PlayerName = avatar.playerName,
                PlayerScore = avatar.Score,
                PlayerEID = avatar.id,
                PlayerRank = infos.Count,
                PlayerModelId = avatar.modelId
            });
        }
        return infos;
    }
}
