/*
 * Bridges KBEngine client events to the game. InstallAllKbeEvents binds each named server event to
 * the same-named method here, and many handlers simply rebroadcast their arguments through the
 * Messenger under the same event name. Enter-world and leave-world events are not forwarded at
 * once: they are queued, then flushed by UpdateEntities on a repeating timer that
 * BeginUpdateEntities starts and StopUpdateEntities cancels, with enters sent before leaves. Init
 * must run before any server event can reach these handlers. Login sends the stored credentials
 * only while the login flag is clear.
 */
using System;
using System.Collections.Generic;
using System.Text;
using DorvoTo;
using KBEngine;
using UnityEngine;

public class KBEManager : MBSingleton<KBEManager>
{
    /// <summary>
    /// Entities whose enter-world event arrived since the last tick; onEnterWorld adds each entity
    /// once, and UpdateEntities empties the list after broadcasting.
    /// </summary>
    public List<Entity> toCreateEntityList = new List<Entity>();
    
    /// <summary>
    /// Ids of owned avatars, replaced wholesale by onReqAvatarList; onBuyAvatar does not touch it.
    /// </summary>
    public List<int> OwnPlayerList=new List<int>();
    
    /// <summary>
    /// Entities whose leave event arrived since the last tick; onLeaveWorld appends without a
    /// duplicate check, and onEnterWorld removes entries with a matching id.
    /// </summary>
    public List<Entity> toDeleteEntityList = new List<Entity>();



    private KBEManager() : base()
    {
        //脚本常驻
        this.singletonType = SingletonType.GlobalInstance;
    }

    //初始化
    public void Init()
    {
        // Without this call no server event reaches the handlers below.
        InstallAllKbeEvents();
    }

    /// <summary>
    /// Drops leave events queued while updates were off but keeps queued enters, so those enters
    /// are broadcast on the first tick.
    /// </summary>
    public void BeginUpdateEntities()
    {
        toDeleteEntityList.Clear();
        // First tick after 0.1 s, then one every 0.2 s; the method is located by its name string,
        // so renaming UpdateEntities stops the timer from finding it.
        InvokeRepeating("UpdateEntities", 0.1f, 0.2f);
    }

    public void StopUpdateEntities()
    {
        // Discards everything still queued, so those entities get no enter or leave broadcast at
        // all.
        CancelInvoke("UpdateEntities");
        toCreateEntityList.Clear();
        toDeleteEntityList.Clear();
    }

    //实体创建和销毁的在项目中真是的创建和销毁
    private void UpdateEntities()
    {
        // Creates are flushed before deletes, so an entity that entered and then left within one
        // 0.2 s window is broadcast as entering and then leaving, in that order; leave-then-enter
        // was already collapsed by onEnterWorld.
        if (toCreateEntityList.Count > 0)
        {
            foreach (var toCreateEntity in toCreateEntityList)
            {
                
                NormalSingleton<Messenger>.Instance.BroadCastEventMsg("onEnterWorld", toCreateEntity);

            }

            // Cleared after the loop rather than inside it, because changing a List during foreach
            // throws.
            toCreateEntityList.Clear();
        }

        if (toDeleteEntityList.Count > 0)
        {
            foreach (var toDeleteEntity in toDeleteEntityList)
            {
                NormalSingleton<Messenger>.Instance.BroadCastEventMsg("onLeaveWorld", toDeleteEntity);

            }
            toDeleteEntityList.Clear();
        }


    }

    //接口的注册
    void InstallAllKbeEvents()
    {
        // Each call binds a KBEngine out-event to a method on this object by its name string, so
        // every string and its method name must stay identical.
        KBEngine.Event.registerOut("onKicked", this, "onKicked");
        KBEngine.Event.registerOut("onDisconnected", this, "onDisconnected");
        KBEngine.Event.registerOut("onConnectionState", this, "onConnectionState");

        KBEngine.Event.registerOut("ReqSayHello", this, "ReqSayHello");

        KBEngine.Event.registerOut("onCreateAccountResult", this, "onCreateAccountResult");
        KBEngine.Event.registerOut("onLoginFailed", this, "onLoginFailed");
        KBEngine.Event.registerOut("onVersionNotMatch", this, "onVersionNotMatch");
        KBEngine.Event.registerOut("onScriptVersionNotMatch", this, "onScriptVersionNotMatch");
        KBEngine.Event.registerOut("onLoginBaseappFailed", this, "onLoginBaseappFailed");
        KBEngine.Event.registerOut("onLoginSuccessfully", this, "onLoginSuccessfully");
        KBEngine.Event.registerOut("matchResult", this, "matchResult");

        KBEngine.Event.registerOut("matchFail", this, "matchFail");
        KBEngine.Event.registerOut("onLoginBaseapp", this, "onLoginBaseapp");

        KBEngine.Event.registerOut("Loginapp_importClientMessages", this, "Loginapp_importClientMessages");
        KBEngine.Event.registerOut("Baseapp_importClientMessages", this, "Baseapp_importClientMessages");
        KBEngine.Event.registerOut("Baseapp_importClientEntityDef", this, "Baseapp_importClientEntityDef");

        KBEngine.Event.registerOut("onEnterWorld", this, "onEnterWorld");
        KBEngine.Event.registerOut("onLeaveWorld", this, "onLeaveWorld");

        KBEngine.Event.registerOut("set_position", this, "set_position");
        KBEngine.Event.registerOut("set_playerSpeed", this, "set_playerSpeed");

        KBEngine.Event.registerOut("set_gold", this, "set_gold");
        KBEngine.Event.registerOut("set_hp", this, "set_hp");
        KBEngine.Event.registerOut("set_score", this, "set_score");
        KBEngine.Event.registerOut("set_direction", this, "set_direction");

        KBEngine.Event.registerOut("updatePosition", this, "updatePosition");

        KBEngine.Event.registerOut("setGameTime", this, "setGameTime");
        KBEngine.Event.registerOut("onGameOver", this, "onGameOver");

        KBEngine.Event.registerOut("reEnterWorld", this, "reEnterWorld");

        KBEngine.Event.registerOut("showKillerMsg", this, "showKillerMsg");
        KBEngine.Event.registerOut("forceMov", this, "forceMov");
        KBEngine.Event.registerOut("forceRotate", this, "forceRotate");

        KBEngine.Event.registerOut("refreshRankInfo", this, "refreshRankInfo");

        KBEngine.Event.registerOut("SyncRobotData", this, "SyncRobotData");

        KBEngine.Event.registerOut("BuildingDestroyByServer", this, "BuildingDestroyByServer");

        KBEngine.Event.registerOut("areaDestroyMsg", this, "areaDestroyMsg");
        KBEngine.Event.registerOut("broadcastMonsterPos", this, "broadcastMonsterPos");


        KBEngine.Event.registerOut("onReqAvatarList", this, "onReqAvatarList");

        KBEngine.Event.registerOut("onBuyAvatar", this, "onBuyAvatar");

        KBEngine.Event.registerOut("notifyRoomMaster", this, "notifyRoomMaster");
        KBEngine.Event.registerOut("notifyGameOver", this, "notifyGameOver");


        KBEngine.Event.registerOut("BroadCastProtectWallDestroyMsg", this, "BroadCastProtectWallDestroyMsg");



        KBEngine.Event.registerOut("onDisable", this, "onDisable");

        KBEngine.Event.registerOut("onReborn", this, "onReborn");
        KBEngine.Event.registerOut("onReconnect", this, "onReconnect");

        KBEngine.Event.registerOut("OnAccelerate", this, "OnAccelerate");


        KBEngine.Event.registerOut("onDirection", this, "onDirection");




    }
    public void onCreateAccountResult(UInt16 retcode, byte[] datas)
    {
        // Any nonzero retcode counts as failure and is turned into text by serverErr; datas is not
        // read.
        if (retcode != 0)
        {
            Debug.LogError("createAccount is error(注册账号错误)! err=" + KBEngineApp.app.serverErr(retcode));
            return;
        }
        Debug.LogError("createAccount is successfully!(注册账号成功!)");
    }

    public void onLoginFailed(UInt16 failedcode)
    {
        // failedcode is dropped, so listeners only learn that login failed, not why.
        NormalSingleton<Messenger>.Instance.BroadCastEventMsg("onLoginFailed");
    }

    public void onVersionNotMatch(string verInfo, string serVerInfo)
    {
        Debug.LogError("onVersionNotMatch");
    }

    public void onScriptVersionNotMatch(string verInfo, string serVerInfo)
    {
        Debug.LogError("onScriptVersionNotMatch");
    }

    public void onLoginBaseappFailed(UInt16 failedcode)
    {

    }

    public void onLoginBaseapp()
    {
        Debug.Log("connect to loginBaseapp, please wait...(连接到网关， 请稍后...)");
    }

    public void onLoginSuccessfully()
    {
        Debug.Log("login is successfully!(登陆成功!)");

        NormalSingleton<Messenger>.Instance.BroadCastEventMsg("onLoginSuccessfully");
    }


    public void SyncRobotData(Int32 entityId, Int32 posX, Int32 posZ, Int32 rotY)
    {
        // Packs the rotation into the vector's Y slot: posX 5, posZ 8 and rotY 90 become (5, 90,
        // 8), so listeners read position from x and z and rotation from y.
        NormalSingleton<Messenger>.Instance.BroadCastEventMsg("SyncRobotData", entityId, new Vector3(posX, rotY, posZ));
    }


    public void onKicked(UInt16 failedcode)
    {
        Debug.LogError("kicked now");
        // Every kick returns to the login scene, whatever failedcode says.
        MBSingleton<HQSceneManager>.Instance.ChangeScene<LoginScene>();
    }

    public void Loginapp_importClientMessages()
    {
        Debug.Log("Loginapp_importClientMessages ...");
    }

    public void Baseapp_importClientMessages()
    {
        Debug.Log("Baseapp_importClientMessages ...");
    }

    public void Baseapp_importClientEntityDef()
    {
        Debug.Log("importClientEntityDef ...");
    }

    //断开连接
    public void onDisconnected()
    {
        // Clearing the flag lets Login send credentials again once the login scene is back.
        CustomDefine.IsLoginNow = false;
        MBSingleton<HQSceneManager>.Instance.ChangeScene<LoginScene>();
    }

    public void onConnectionState(bool connectState)
    {
        // Listeners hear the new state before it is logged; on failure the log shows the ip and
        // port from the init args.
        NormalSingleton<Messenger>.Instance.BroadCastEventMsg("onConnectionState", connectState);

        if (!connectState)
        {
            Debug.LogError("connect(" + KBEngineApp.app.getInitArgs().ip + ":"
                    + KBEngineApp.app.getInitArgs().port + ") is error! (连接错误)");
        }
        else
        {
            Debug.Log("connect successfully, please wait...(连接成功，请等候...)");

        }
    }

    public void ReqSayHello(string receivedData)
    {
        Debug.Log("say hello now" + receivedData);
    }

    public void set_position(Entity entity)
    {
        NormalSingleton<Messenger>.Instance.BroadCastEventMsg("set_position", entity);
    }

    public void updatePosition(Entity entity)
    {
        NormalSingleton<Messenger>.Instance.BroadCastEventMsg("updatePosition", entity);
    }

    public void onEnterWorld(Entity entity)
    {
        // Repeated enter events before the next tick produce only one onEnterWorld broadcast. A
        // leave of the same entity still queued is dropped, so it is not broadcast after this enter.
        toDeleteEntityList.RemoveAll(e => e.id == entity.id);
        // Contains uses the entity's own equality check, while the removal above matches pending
        // leaves by id.
        if (!toCreateEntityList.Contains(entity))
        {
            toCreateEntityList.Add(entity);
        }
    }

    public void broadcastMonsterPos(List<MonsterPosInfo> monsterPosInfos)
    {
        NormalSingleton<Messenger>.Instance.BroadCastEventMsg("broadcastMonsterPos", monsterPosInfos);
    }

    public void BroadCastProtectWallDestroyMsg()
    {
        NormalSingleton<Messenger>.Instance.BroadCastEventMsg("BroadCastProtectWallDestroyMsg");
    }

    public void notifyGameOver(int resultTeam)
    {
        // Team 1 reports win_monster; any other value, including 0, reports win_car.
        MagicSingleton<MagicSdk>.Instance.onEvent(resultTeam == 1 ? "win_monster" : "win_car");
    }

    public void onReqAvatarList(List<int> ownPlayerList)
    {
        // The incoming list is copied into OwnPlayerList, and the broadcast passes that retained
        // field rather than the argument.
        OwnPlayerList.Clear();
        OwnPlayerList.AddRange(ownPlayerList);
        //用于解锁界面刷新UI
        NormalSingleton<Messenger>.Instance.BroadCastEventMsg("onReqAvatarList", OwnPlayerList);
    }

    public void onBuyAvatar(int resultId, List<int> ownPlayerList)
    {
        //用于解锁界面刷新UI
        NormalSingleton<Messenger>.Instance.BroadCastEventMsg("onBuyAvatar", resultId, ownPlayerList);
    }

    public void notifyRoomMaster()
    {
        MagicSingleton<MagicSdk>.Instance.onEvent("game_start");
    }

    public void OnAccelerate(Entity entity)
    {
        NormalSingleton<Messenger>.Instance.BroadCastEventMsg("OnAccelerate", entity);

    }

    public void onDirection()
    {
        NormalSingleton<Messenger>.Instance.BroadCastEventMsg("onDirection");
    }


    //地图刷新通知
    public void areaDestroyMsg(List<int> destroyMaplist)
    {
        NormalSingleton<Messenger>.Instance.BroadCastEventMsg("areaDestroyMsg", destroyMaplist);
    }

    public void onLeaveWorld(Entity entity)
    {

        // With no duplicate check here, leaving twice before a tick produces two onLeaveWorld
        // broadcasts.
        toDeleteEntityList.Add(entity);
    }

    //单位掉血
    public void set_hp(Entity entity, Int32 hp)
    {
        NormalSingleton<Messenger>.Instance.BroadCastEventMsg("set_hp", entity, hp);
    }

    public void set_playerSpeed(Entity entity, Int32 speed)
    {
        NormalSingleton<Messenger>.Instance.BroadCastEventMsg("set_playerSpeed", entity, speed);
    }

    public void set_direction(Entity entity)
    {
        NormalSingleton<Messenger>.Instance.BroadCastEventMsg("set_direction", entity);
    }

    //「销毁」或者「收到伤害」发生时，同步积分。

    public void set_score(Entity entity, Int32 score)
    {
        NormalSingleton<Messenger>.Instance.BroadCastEventMsg("set_score", entity, score);
    }

    //停止
    public void onDisable(Int32 entityId)
    {
        NormalSingleton<Messenger>.Instance.BroadCastEventMsg("onDisable", entityId);
    }

    //重生
    public void onReborn(Int32 entityId)
    {
        NormalSingleton<Messenger>.Instance.BroadCastEventMsg("onReborn", entityId);
    }

    public void onReconnect()
    {
        NormalSingleton<Messenger>.Instance.BroadCastEventMsg("onReconnect");
    }

    public void refreshRankInfo(List<PlayerRankInfo> rankInfos)
    {

        //用于排名昵称发生改变
        NormalSingleton<Messenger>.Instance.BroadCastEventMsg("refreshRankInfo", rankInfos);
    }

    public void setGameTime(Int16 time)
    {
        //游戏中 用于space同步时间
        NormalSingleton<Messenger>.Instance.BroadCastEventMsg("setGameTime", time);
    }

    public void BuildingDestroyByServer(int mapId, int buildingId, int progress)
    {
        NormalSingleton<Messenger>.Instance.BroadCastEventMsg("BuildingDestroyByServer", mapId, buildingId, progress);
    }

    public void onGameOver(GameResult gameResult)
    {
        // The broadcast runs before NeedReconnect is cleared, so listeners still see its previous
        // value.
        NormalSingleton<Messenger>.Instance.BroadCastEventMsg("onGameOver", gameResult);
        CustomDefine.NeedReconnect = false;
    }

    public void reEnterWorld(Avatar avatar, Dictionary<int, List<int>> mapIdDic)
    {

        NormalSingleton<Messenger>.Instance.BroadCastEventMsg("reEnterWorld", avatar, mapIdDic);
    }

    //server force move and rotate

    public void forceMov(Avatar avatar, Vector3 destPos)
    {
        // The explicit type arguments send the avatar as an Entity, so the message is typed
        // Entity, Vector3 rather than Avatar, Vector3; forceRotate below does the same.
        NormalSingleton<Messenger>.Instance.BroadCastEventMsg<Entity, Vector3>("forceMov", avatar, destPos);
    }

    public void forceRotate(Avatar avatar, Vector3 desRotation)
    {
        NormalSingleton<Messenger>.Instance.BroadCastEventMsg<Entity, Vector3>("forceRotate", avatar, desRotation);
    }

    public void showKillerMsg(string killerName, int killerTeamType, string victimName, int victimTeamtype)
    {
        // Index 0 holds the killer and index 1 the victim.
        KillInfo[] killInfos = new KillInfo[]
        {
            new KillInfo()
            {
                PlayerName = killerName,
                PlayerTeam = killerTeamType
            },
            new KillInfo()
            {
                PlayerName = victimName,
                PlayerTeam = victimTeamtype
            }
        };

        NormalSingleton<Messenger>.Instance.BroadCastEventMsg("showKillerMsg", killInfos);
    }

    public void Login()
    {

        // IsLoginNow blocks repeated attempts; onDisconnected is what clears it here.
        if (CustomDefine.IsLoginNow)
        {
            return;
        }

        string username = NormalSingleton<PlayerPreference>.Instance.AccountName;
        string password = NormalSingleton<PlayerPreference>.Instance.AccountPassword;
        // Credentials come from stored preferences, and the UTF-8 bytes of "Monster" travel as the
        // login's extra data argument.
        KBEngine.Event.fireIn("login", username, password, Encoding.UTF8.GetBytes("Monster"));

        // The connecting state shows right after the request is sent; the outcome arrives later
        // through the login handlers above.
        MBSingleton<UGUIDialogManager>.Instance.GetInstance<DialogLogin>(true).ShowConnectingState(true);
    }

    public void matchResult(int resultId, Dictionary<int, List<int>> mapIdDic)
    {
        // mapIdDic has the same type as MapInfoManager.MapIdDic; this handler only forwards it, as
        // reEnterWorld does.
        NormalSingleton<Messenger>.Instance.BroadCastEventMsg("matchResult", resultId, mapIdDic);
    }

    public void set_gold(int gold)
    {
        NormalSingleton<Messenger>.Instance.BroadCastEventMsg("set_gold", gold);
    }

    public void matchFail()
    {
        NormalSingleton<Messenger>.Instance.BroadCastEventMsg("matchFail");
    }
}
