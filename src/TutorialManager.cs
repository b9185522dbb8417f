/*
 * Runs a scripted tutorial whose kind is read from CustomDefine.CurTutorialEntityType. For the Car
 * and Monster kinds, it spawns a main player, a motionless enemy, buildings and a two-piece wall,
 * and polls every 0.1 s for contacts and for reaching a target point. BeginTutorise queues the
 * TutorialData rows whose ids fall in the chosen kind's 10000-wide block, and ExcuteNextTutorise
 * pops one row per call. Each row shows mask, arrow or tip on DialogTutorial, pauses or resumes
 * time, and grants or withholds player control. A step advances on a mask click or drag, arriving
 * at a target, a key press, a delay, a timer message or a wall piece reaching zero Hp.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DorvoTo;
using UnityEngine;
using UnityEngine.UI;

public class TutorialManager : MBSingleton<TutorialManager>
{
    /// <summary>
    /// Each value is both the base id of the kind's TutorialData block and an entity model id. For
    /// example, Car = 20001 selects data ids 20001 through 30000.
    /// </summary>
    public enum TutorialEntityType
    {
        None,

        Shop = 10001,
        Car = 20001,
        Monster = 30001,
        Welcome = 40001,
    }

    /// <summary>
    /// These values match TutorialData.type, from 1 for Mask up to 5 for GameOver.
    /// ExcuteNextTutorise ignores a row whose type is outside this range.
    /// </summary>
    public enum TutorialTipType
    {
        Mask = 1,
        UnControlMov,
        ClickToContinue,
        Delay,
        GameOver
    }

    private TutorialTipType _curTutorialTipType;
    private Queue<TutorialData> _curTutorialDataQueue = new Queue<TutorialData>();
    private DialogTutorial _dialogTutorial;
    private DialogBattle _dialogBattle;
    private TutorialEntityType _curTutorialEntityType;
    /// <summary>
    /// A stationary opponent placed near the player. In the Car tutorial it is a monster, and in
    /// the Monster tutorial it is a car.
    /// </summary>
    private PlayerControl _enemyPlayerControl;
    private PlayerControl _tutorialMainPlayer;
    /// <summary>
    /// Holds the entities tested for contact with the main player, keyed by ModelId. Removals are
    /// gathered in _toRemoveEntityIdList and applied after the loop, because changing a Dictionary
    /// while enumerating it throws.
    /// </summary>
    private Dictionary<int, EntityBase> _toDetectEntityBaseDic = new Dictionary<int, EntityBase>();
    private List<int> _toRemoveEntityIdList = new List<int>();
    /// <summary>
    /// Vector3.zero means there is no target, so a target placed exactly at the origin can never
    /// fire.
    /// </summary>
    private Vector3 _targetTriggerPos = Vector3.zero;
    private int _mainPlayerModelId;

    public TutorialManager ()
    {
        // PerSceneInstance clears both MBSingleton flags, so this manager is not kept across scene
        // loads.
        singletonType = SingletonType.PerSceneInstance;
    }

    /// <summary>
    /// The value 999 stays in place for the Shop and Welcome tutorials. Awake replaces it only for
    /// Car and Monster.
    /// </summary>
    private int _countDownTime = 999;
    /// <summary>
    /// Kept as a float so the progress ratio in OnBuildingDestroyByHit uses floating-point
    /// division.
    /// </summary>
    private float _buildingListMaxCount;
    private bool _pressClickToContinueJustNow;
    /// <summary>
    /// Used as a gate on input. Update accepts one key press, then reopens the gate after 1 s.
    /// </summary>
    public bool enableClickAgain;
    private List<EntityBase> _buildingControlList = new List<EntityBase>();
    private List<int> _toCreateBuildingModelIdList = new List<int>();

    void Awake()
    {
        // Only the battle-style tutorials register hit and timer listeners and start the polling.
        // Each InvokeRepeating first fires after 1 s, and the two checks then repeat every 0.1 s.
        if (CustomDefine.CurTutorialEntityType == TutorialEntityType.Car ||
            CustomDefine.CurTutorialEntityType == TutorialEntityType.Monster)
        {
            NormalSingleton<MapInfoManager>.Instance.CurrentDestroyProgress = 0;
            NormalSingleton<Messenger>.Instance.AddEventListener<BuildingControl>("BuildingDestroyByPlayerHit", OnBuildingDestroyByHit);
            NormalSingleton<Messenger>.Instance.AddEventListener("onTimeOver", OnTimeOver);
            InvokeRepeating("UpdateForPlayerEventTrigger", 1, 0.1f);
            InvokeRepeating("UpdateForDetectCollision", 1, 0.1f);
            if (CustomDefine.CurTutorialEntityType == TutorialEntityType.Car)
            {
                // The countdown starts at 15 s for the Car tutorial and at 60 s for the Monster
                // tutorial, and CountDownTime lowers it by one each second.
                _countDownTime = 15;
            }
            else
            {
                _countDownTime = 60;
            }
            

            InvokeRepeating("CountDownTime",1,1f);
        }
        else if (CustomDefine.CurTutorialEntityType == TutorialEntityType.Shop)
        {
             NormalSingleton<Messenger>.Instance.AddEventListener("onDragNext", OnCompleteDragMask);
        }
    }

    private void OnTimeOver()
    {
        ExcuteNextTutorise();
    }

    void OnDestroy()
    {
        // The listeners of this manager's own tutorial are removed; CurTutorialEntityType may
        // already name the next one.
        if (_curTutorialEntityType == TutorialEntityType.Car ||
            _curTutorialEntityType == TutorialEntityType.Monster)
        {
            NormalSingleton<Messenger>.Instance.RemoveEventListener<BuildingControl>("BuildingDestroyByPlayerHit", OnBuildingDestroyByHit);
            NormalSingleton<Messenger>.Instance.RemoveEventListener("onTimeOver", OnTimeOver);
        }
        else if (_curTutorialEntityType == TutorialEntityType.Shop)
        {
            NormalSingleton<Messenger>.Instance.RemoveEventListener("onDragNext", OnCompleteDragMask);
        }
    }

    void UpdateForDetectCollision()
    {
        // Contact means a distance under 1 unit from the main player. Because this runs every 0.1
        // s, an entity keeps losing one Hp per tick while contact lasts. A wall piece with Hp 3 is
        // destroyed after three ticks unless the push-back breaks contact first.
        EntityBase entityBase;

        foreach (var keyPair in _toDetectEntityBaseDic)
        {
            entityBase = keyPair.Value;

            if (entityBase && Vector3.Distance(_tutorialMainPlayer.SelfPosition, entityBase.transform.position) < 1)
            {
                if (entityBase.SelfEntityType.Equals(EnumDefine.EntityType.Building))
                {
                    BuildingControl buildingControl = entityBase as BuildingControl;
                    buildingControl.SelfModel.Hp--;
                    if (buildingControl.SelfModel.Hp <= 0)
                    {
                        MBSingleton<ParticleManager>.Instance.PlayExplosionEffect(EnumDefine.EntityType.CenterBuilding, entityBase.transform.position);
                        entityBase.gameObject.SetActive(false);
                        _toRemoveEntityIdList.Add(keyPair.Key);
                        ExcuteNextTutorise();
                    }
                    else
                    {
                        // Pushes the main player 2 units back along its own facing, away from the
                        // building it hit.
                        _tutorialMainPlayer.ForceMov(_tutorialMainPlayer.SelfPosition - 2 * _tutorialMainPlayer.transform.forward);
                    }
                }
                else
                {
                    PlayerControl playerControl = entityBase as PlayerControl;
                    playerControl.SelfModel.Hp--;
                    if (playerControl.SelfModel.Hp <= 0)
                    {
                        MBSingleton<ParticleManager>.Instance.PlayExplosionEffect(entityBase.SelfEntityType, entityBase.transform.position);
                        entityBase.gameObject.SetActive(false);
                        _toRemoveEntityIdList.Add(keyPair.Key);
                    }
                    else
                    {
                        // A surviving opponent is shoved 2 units along the main player's facing,
                        // and the main player is also turned.
                        _tutorialMainPlayer.forceRotate(1);
                        playerControl.ForceMov(playerControl.SelfPosition + _tutorialMainPlayer.transform.forward * 2);
                    }

                }

            }
        }

        if (_toRemoveEntityIdList.Count > 0)
        {
            for (int i = 0; i < _toRemoveEntityIdList.Count; i++)
            {
                _toDetectEntityBaseDic.Remove(_toRemoveEntityIdList[i]);
            }

            _toRemoveEntityIdList.Clear();
        }
    }

    public void OnBuildingDestroyByHit(BuildingControl building)
    {
        if (!CustomDefine.IsInTutorial)
        {
            return;
        }
        MBSingleton<ParticleManager>.Instance.PlayExplosionEffect(EnumDefine.EntityType.Building, building.transform.position);

        MBSingleton<ParticleManager>.Instance.PlayRuinEffect(building.transform.position);
        
        building.gameObject.SetActive(false);

        MBSingleton<ParticleManager>.Instance.PlayExtraExplosionEffect(EnumDefine.EntityType.Building, building.transform.position);

        building.gameObject.SetActive(false);
        _buildingControlList.Remove(building);
        // Gives the destroyed share of the city as a percentage. For example, with 5 buildings and
        // 3 remaining, (1 - 3/5) * 100 = 40.
        NormalSingleton<MapInfoManager>.Instance.CurrentDestroyProgress = (int) ((1 - _buildingControlList.Count / _buildingListMaxCount)*100);

        if (_buildingControlList.Count == 0)
        {
            NormalSingleton<Messenger>.Instance.BroadCastEventMsg("BroadCastProtectWallDestroyMsg");
            // Once all buildings are gone, the wall piece stored under key -1 is hidden and
            // removed. The Dictionary indexer throws if no such key is present.
            EntityBase entityBase = _toDetectEntityBaseDic[-1];
            entityBase.gameObject.SetActive(false);
            _toDetectEntityBaseDic.Remove(entityBase.ModelId);
        }
    }

    void UpdateForPlayerEventTrigger()
    {
        if (!_tutorialMainPlayer || _targetTriggerPos == Vector3.zero)
        {
            return;
        }

        // Reaching within 0.5 units of the target advances the tutorial. The target is then
        // cleared so the step fires only once.
        if (Vector3.Distance(_tutorialMainPlayer.SelfPosition, _targetTriggerPos) < 0.5f)
        {
            OnCompleteReachTargetPos();
            _targetTriggerPos = Vector3.zero;
        }
    }

    public void BeginTutorise()
    {
        // The kind is copied here so that OnDestroy and the step logic keep using it even if
        // CustomDefine changes later.
        _curTutorialEntityType = CustomDefine.CurTutorialEntityType;

        switch (_curTutorialEntityType)
        {
            case TutorialEntityType.Car:
            case TutorialEntityType.Monster:
                InitTutorialPlayer(_curTutorialEntityType);
                break;
            case TutorialEntityType.Shop:
            case TutorialEntityType.Welcome:
                InitTutorialShop();
                break;
        }
        // Each kind owns ids from its enum value up to, but not including, value + 10000. Rows are
        // queued in the dictionary's enumeration order.
        int minId = (int) _curTutorialEntityType;
        int maxId = (int)_curTutorialEntityType + 10000;
        foreach (var keyPair in GameDBConfig.Instance.m_dicTutorialData)
        {
            if (minId <= keyPair.Key && keyPair.Key < maxId)
            {
                _curTutorialDataQueue.Enqueue(keyPair.Value);
            }
        }

        _dialogTutorial = MBSingleton<UGUIDialogManager>.Instance.GetInstance<DialogTutorial>();
        _dialogTutorial.ShowDlg(true);

        // Key presses are ignored for the first second after the tutorial starts.
        DOVirtual.DelayedCall(1, () => { enableClickAgain = true; });
        ExcuteNextTutorise();
    }

    private void InitTutorialShop()
    {
        _dialogTutorial = MBSingleton<UGUIDialogManager>.Instance.GetInstance<DialogTutorial>();
    }

    void CountDownTime()
    {
        _countDownTime--;
        if (null != _dialogBattle)
        {
            // The count is narrowed to short for display, and nothing here stops it at zero.
            _dialogBattle.SetGameTime((short)_countDownTime);
        }

    }

    private void InitTutorialPlayer(TutorialEntityType curEntityType)
    {
        _dialogBattle = MBSingleton<UGUIDialogManager>.Instance.GetInstance<DialogBattle>();
        _dialogBattle.RankingListView.gameObject.SetActive(false);
        _dialogBattle.TextSelfScore.gameObject.SetActive(false);
        // The queue is emptied before BeginTutorise refills it, so a repeated start does not keep
        // leftover steps.
        _curTutorialDataQueue.Clear();
        CreateMainPlayer(curEntityType);
        CreateEnemy(curEntityType);
        CreateCity(curEntityType);
        CreateCenterBuildingWall(curEntityType);
        if (curEntityType == TutorialEntityType.Car)
        {
            // In the Car tutorial the enemy monster's position is broadcast so the battle view can
            // mark it.
            NormalSingleton<Messenger>.Instance.BroadCastEventMsg("broadcastMonsterPos", new List<MonsterPosInfo>() { new MonsterPosInfo(_enemyPlayerControl.ModelId, _enemyPlayerControl.transform.position) });
        }
    }

    void CreateEnemy(TutorialEntityType curEntityType)
    {
       
        TutorialEntityType entityType = TutorialEntityType.Car;
        EntityBase enemyEntityBase = null;
        if (curEntityType == TutorialEntityType.Car)
        {
            entityType = TutorialEntityType.Monster;
            // The Car tutorial places a monster enemy ahead of the player at x = 19.5, while the
            // Monster tutorial places a car at x = -33.
            enemyEntityBase =MBSingleton<EntityManager>.Instance.AddEntityByType((int)entityType, new Vector3(19.5f, 0, 6.8f), 5,270f);
        }
        else if (curEntityType == TutorialEntityType.Monster)
        {
            entityType = TutorialEntityType.Car;
            enemyEntityBase = MBSingleton<EntityManager>.Instance.AddEntityByType((int)entityType, new Vector3(-33, 0, 0), 5, 180f);
        }

        // A cast to PlayerControl, which throws if AddEntityByType returned a different entity
        // type. If neither branch ran, enemyEntityBase stays null and the next line fails.
        _enemyPlayerControl = (PlayerControl) enemyEntityBase;
        _enemyPlayerControl.SelfEntityType = entityType == TutorialEntityType.Monster ? EnumDefine.EntityType.Monster : EnumDefine.EntityType.Car;
        InitTutorialEnemy(_enemyPlayerControl);
        _toDetectEntityBaseDic.Add(_enemyPlayerControl.ModelId, _enemyPlayerControl);
    }

    void CreateMainPlayer(TutorialEntityType curTutorialEntityType)
    {
        _mainPlayerModelId = (int) curTutorialEntityType;
        EntityBase mainPlayerEntityBase = null;
        if (curTutorialEntityType == TutorialEntityType.Monster)
        {
            mainPlayerEntityBase =
                MBSingleton<EntityManager>.Instance.AddEntityByType(_mainPlayerModelId, new Vector3(-42f, 0, -8.3f), 5,90f);
        }
        else
        {
            // The Car player uses the next model id, Car + 1 = 20002, whereas the Monster player
            // uses 30001 itself.
            _mainPlayerModelId = _mainPlayerModelId + 1;
            mainPlayerEntityBase =
                MBSingleton<EntityManager>.Instance.AddEntityByType(_mainPlayerModelId, new Vector3(0, 0, 6.8f), 5, 90f);
        }
        _tutorialMainPlayer = (PlayerControl) mainPlayerEntityBase;
        _tutorialMainPlayer.SelfEntityType = curTutorialEntityType == TutorialEntityType.Monster ? EnumDefine.EntityType.Monster : EnumDefine.EntityType.Car;
       

        InitTutorialMainPlayer(_tutorialMainPlayer, curTutorialEntityType);
        SetAsMainPlayer(_tutorialMainPlayer);
    }

    void CreateCity(TutorialEntityType curEntityType)
    {
        _toCreateBuildingModelIdList.Add(10045);
        _toCreateBuildingModelIdList.Add(10049);
        _toCreateBuildingModelIdList.Add(10046);
        _toCreateBuildingModelIdList.Add(10047);
        _toCreateBuildingModelIdList.Add(10048);
        // Fixes the denominator for the progress percentage at the number of listed buildings,
        // which is 5 on a first call.
        _buildingListMaxCount = _toCreateBuildingModelIdList.Count;
        if (curEntityType == TutorialEntityType.Car)
        {
        }
        else if (curEntityType == TutorialEntityType.Monster)
        {
            // Buildings are only spawned in the Monster tutorial, one unit apart from x = -22 to x
            // = -18. In the Car tutorial _buildingControlList stays empty.
            for (int i = 0; i < _toCreateBuildingModelIdList.Count; i++)
            {
                var entityBase = MBSingleton<EntityManager>.Instance.AddEntityByType(_toCreateBuildingModelIdList[i], new Vector3(-22 + i, 0, 6.6f), _toCreateBuildingModelIdList[i] + i, 90f);
                _buildingControlList.Add(entityBase);
            }
        }
    }

    void CreateCenterBuildingWall(TutorialEntityType curEntityType)
    {

        Vector3 toCreateCenterBuildingPos = new Vector3(-8.8f, 0, 6.8f);
        // Runs for i = -1 and i = 0, placing two wall pieces at the same spot. Each gets Hp 3 and
        // is added to the contact checks.
        for (int i = -1; i < 1; i++)
        {
            BuildingControl buildingControl = MBSingleton<EntityManager>.Instance.AddEntityByType(i
                , toCreateCenterBuildingPos, -999 + i, 0f) as BuildingControl;
            buildingControl.SelfModel = new BuildingModel {Hp = 3};
            _toDetectEntityBaseDic.Add(buildingControl.ModelId, buildingControl);
        }

        MBSingleton<UGUIDialogManager>.Instance.GetInstance<DialogBattle>().SetCenterBuildingPos(toCreateCenterBuildingPos);

    }

    public void SetAsMainPlayer(PlayerControl mainPlayer)
    {
        mainPlayer.IsMine = true;
        CustomDefine.SelfPlayerControl = mainPlayer;
        MBSingleton<BattleCameraFollow>.Instance.SetTarget(mainPlayer.transform);
        // Control is withheld until a Mask step hands it over.
        GiveControlToPlayer(false);
    }

    public void InitTutorialMainPlayer(PlayerControl mainPlayer, TutorialEntityType curTutorialEntityType)
    {
        mainPlayer.SelfModel = new PlayerModel();
             float monsterOriginalSpeed = 200f;
            float carOriginalSpeed = 300f;
            // The Car player gets speed 300 and Hp 1, and the Monster player gets speed 200 and Hp
            // 2. OrignalSpeed stores speed / 100, which is 3 or 2.
            float speed = curTutorialEntityType == TutorialEntityType.Car
                ? carOriginalSpeed
                : monsterOriginalSpeed;
            int hp = curTutorialEntityType == TutorialEntityType.Car ? 1 : 2;


            mainPlayer.SelfModel.InitProperty(
                mainPlayer.GetComponentInChildren<Renderer>().material,
                speed,
                hp, 0, 2, 3);
            mainPlayer.OrignalSpeed = speed/100;
            mainPlayer.CreatePlayerHud();

            if (mainPlayer.SelfAnimatorControl)
                mainPlayer.SelfAnimatorControl.PlayMoveAnimation(mainPlayer.SelfEntityType);


        mainPlayer.init = true;
        mainPlayer.IsGameOn = true;
        mainPlayer.IsInTutorise = true;
    }

    public void InitTutorialEnemy(PlayerControl enemyControl)
    {
        // The enemy gets speed 0 and OrignalSpeed 0, so it stays where it was spawned. Its Hp is 2
        // as a monster and 1 as a car.
        enemyControl.SelfModel = new PlayerModel();
        if(enemyControl.SelfEntityType == EnumDefine.EntityType.Monster)
        {
            enemyControl.SelfModel.InitProperty(
                enemyControl.GetComponentInChildren<Renderer>().material,
                0, 2, 0, 2, 3);
        }
        else
        {
            enemyControl.SelfModel.InitProperty(
                enemyControl.GetComponentInChildren<Renderer>().material,
                0, 1, 0, 2, 3);
        }
        
        enemyControl.OrignalSpeed = 0;
        enemyControl.CreatePlayerHud();
        if (enemyControl.SelfAnimatorControl)
            enemyControl.SelfAnimatorControl.PlayMoveAnimation(enemyControl.SelfEntityType);

    }

    public void OnCompleteDragMask()
    {
        
        ExcuteNextTutorise();
    }

    public void OnCompleteClickMask()
    {
        // Ignores the click that Update has already taken as a click-to-continue press, so one
        // press does not advance two steps.
        if (_pressClickToContinueJustNow)
        {
            return;
        }

        if (_curTutorialEntityType == TutorialEntityType.Shop 
            || _curTutorialEntityType == TutorialEntityType.Welcome)
        {
            ExcuteNextTutorise();
        }
        else
        {
            // In the battle tutorials a mask click only counts after a Mask step has granted
            // control. Control is then taken back before the next step begins.
            if (!_tutorialMainPlayer.IsSelfControl)
                return;

            GiveControlToPlayer(false);
            ExcuteNextTutorise();
        }
    }

    public void OnCompleteReachTargetPos()
    {
        ExcuteNextTutorise();
    }

    public void ExcuteNextOnTimeOver()
    {
    }

    public void ExcuteNextTutorise()
    {
        // Every step first clears whatever the previous step showed. In the battle tutorials,
        // player control is also removed and only a Mask step grants it again.
        _dialogTutorial.ResetAll();

        if (_curTutorialEntityType == TutorialEntityType.Car || _curTutorialEntityType == TutorialEntityType.Monster)
        {
            GiveControlToPlayer(false);
        }

        // When the queue is empty this does nothing, so later triggers are harmless.
        if (_curTutorialDataQueue.Count > 0)
        {
            TutorialData tutorialData = _curTutorialDataQueue.Dequeue();

            // Reports each step number as a tutorial_step event before the step is shown.
            MagicSingleton<MagicSdk>.Instance.onEvent("tutorial_step", tutorialData.step.ToString());

            switch (tutorialData.type)
            {
                case (int)TutorialTipType.Mask:
                    _curTutorialTipType = TutorialTipType.Mask;
                    // A -1 in a position column means the element should be skipped. Floats are
                    // compared with Mathf.Approximately, while the tip is compared as the text
                    // "-1".
                    if (!Mathf.Approximately(tutorialData.maskPosX, -1))
                    {
                        _dialogTutorial.ShowMask(tutorialData.maskPosX, tutorialData.maskPosY, tutorialData.width,
                            tutorialData.height);
                    }

                    if (!Mathf.Approximately(tutorialData.arrowPosX, -1))
                    {
                        _dialogTutorial.ShowArrow(tutorialData.arrowPosX, tutorialData.arrowPosY, tutorialData.arrowRotZ);
                    }

                    if (tutorialData.tip != "-1")
                    {
                        _dialogTutorial.ShowTip(tutorialData.tip, tutorialData.tipPosX, tutorialData.tipPosY);
                    }

                    if (tutorialData.showDragImg != -1)
                    {
                        _dialogTutorial.ShowLeftDrag();
                    }
                    
                    if (_curTutorialEntityType == TutorialEntityType.Car || _curTutorialEntityType == TutorialEntityType.Monster)
                    {
                        // Time is frozen while the player still gets control, so the player can
                        // act on the masked target. OnCompleteClickMask then advances the step.
                        Pause();
                        GiveControlToPlayer(true);
                    }
                    break;
                case (int)TutorialTipType.UnControlMov:
                    _curTutorialTipType = TutorialTipType.UnControlMov;
                    // The step waits until UpdateForPlayerEventTrigger sees the player reach
                    // (nextPosX, 0, nextPosZ). nextPosZ supplies the z coordinate.
                    _targetTriggerPos = new Vector3(tutorialData.nextPosX, 0, tutorialData.nextPosZ);


                    if (_curTutorialEntityType == TutorialEntityType.Car || _curTutorialEntityType == TutorialEntityType.Monster)
                    {
                        Resume();
                    }
                    break;

                case (int)TutorialTipType.ClickToContinue:
                    _curTutorialTipType = TutorialTipType.ClickToContinue;
                    if (!Mathf.Approximately(tutorialData.maskPosX, -1))
                    {
                        _dialogTutorial.ShowMask(tutorialData.maskPosX, tutorialData.maskPosY, tutorialData.width,
                            tutorialData.height);
                    }

                    if (!Mathf.Approximately(tutorialData.arrowPosX, -1))
                    {
                        _dialogTutorial.ShowArrow(tutorialData.arrowPosX, tutorialData.arrowPosY, tutorialData.arrowRotZ);
                    }

                    if (tutorialData.tip != "-1")
                    {
                        _dialogTutorial.ShowTip(tutorialData.tip, tutorialData.tipPosX, tutorialData.tipPosY);
                    }

                    if (_curTutorialEntityType == TutorialEntityType.Car || _curTutorialEntityType == TutorialEntityType.Monster)
                    {
                        // The game stays paused until Update sees a key press and advances the
                        // step.
                        Pause();
                    }
                    break;
                case (int)TutorialTipType.Delay:
                    _curTutorialTipType = TutorialTipType.Delay;
                    if (tutorialData.tip != "-1")
                    {
                        _dialogTutorial.ShowTip(tutorialData.tip, tutorialData.tipPosX, tutorialData.tipPosY);
                    }

                    // DOVirtual.DelayedCall ignores time scale by default, so this delay still
                    // runs out even if time is frozen.
                    DOVirtual.DelayedCall(tutorialData.delayTime, ExcuteNextTutorise);
                    if (_curTutorialEntityType == TutorialEntityType.Car || _curTutorialEntityType == TutorialEntityType.Monster)
                    {
                        Resume();
                    }
                    break;
                case (int)TutorialTipType.GameOver:
                    enableClickAgain = false;
                    _curTutorialTipType = TutorialTipType.GameOver;
                    _tutorialMainPlayer.IsGameOn = false;
                    float delayTime = 0;

                    // The closing panels appear after 2 s for a monster player and straight away
                    // for a car.
                    delayTime = _tutorialMainPlayer.SelfEntityType == EnumDefine.EntityType.Monster ? 2 : 0;
                    DOVirtual.DelayedCall(delayTime, () =>
                        {
                            _dialogBattle.ChangePanel(DialogBattle.EnumPanelBattle.PanelSelfGrowth, null);
                            _dialogBattle.ShowGrowthPanel(30, "player", _tutorialMainPlayer.SelfEntityType,
                                _mainPlayerModelId);
                            _dialogBattle.GoldBG.gameObject.SetActive(false);
                            CustomDefine.SelfAvatar.newPlayerReward();
                            _dialogTutorial.ShowDlg(false);
                            NormalSingleton<MapInfoManager>.Instance.CurrentDestroyProgress = 0;

                            if (_tutorialMainPlayer.SelfEntityType == EnumDefine.EntityType.Monster)
                            {
                                // Finishing the Monster tutorial only marks it complete, whereas
                                // finishing the Car tutorial also leaves tutorial mode.
                                CustomDefine.Com_Tutorial_Monster = true;

                            }
                            else if (_tutorialMainPlayer.SelfEntityType == EnumDefine.EntityType.Car)
                            {
                                CustomDefine.Com_Tutorial_Car = true;
                                CustomDefine.IsInTutorial = false;
                            }
                        },
                        true);
                    break;
            }
        }
    }

    public void GiveControlToPlayer(bool enable)
    {
        // Acts on CustomDefine.SelfPlayerControl, which SetAsMainPlayer sets, rather than on
        // _tutorialMainPlayer.
        CustomDefine.SelfPlayerControl.IsSelfControl = enable;

    }

    void Update()
    {
        if (enableClickAgain && Input.anyKeyDown)
        {
            // Any key blocks further presses for 1 s. On a ClickToContinue step, the tutorial
            // advances after that second and the guard flag is cleared at the same time. These
            // delays ignore time scale, so they work while the game is paused.
            enableClickAgain = false;
            DOVirtual.DelayedCall(1, () => { enableClickAgain = true; });
            if (_curTutorialTipType == TutorialTipType.ClickToContinue)
            {
                _pressClickToContinueJustNow = true;
                DOVirtual.DelayedCall(1,ExcuteNextTutorise);
                DOVirtual.DelayedCall(1, () => { _pressClickToContinueJustNow = false; });
            }
        }
    }

   

    public void Pause()
    {
        // Listeners are told before time stops, and on resume they are told before time restarts.
        NormalSingleton<Messenger>.Instance.BroadCastEventMsg("GAME_PAUSE");
        Time.timeScale = 0f;
    }

    public void Resume()
    {
        NormalSingleton<Messenger>.Instance.BroadCastEventMsg("GAME_RESUME");
        Time.timeScale = 1f;
        Debug.LogWarning("Resume now");
    }
}
