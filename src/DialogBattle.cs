/*
 * Runs the in-battle HUD dialog. Init binds widgets by name, clones the ranking rows, registers
 * Messenger listeners and starts two polling loops that run every 0.1 s. OnChangeScene removes
 * those listeners and destroys the object. Game events arrive as Messenger broadcasts and become
 * panel switches, timed messages and counters, most of them driven by DOTween delayed calls that
 * reschedule themselves each second. After each ChangePanel call only one of the nine panels in
 * _panleList is active, chosen by the EnumPanelBattle index. Off-screen targets get arrows pinned
 * to the canvas edge, computed from the player position, a direction rotated 45 degrees and a 1334
 * by 750 screen.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using DorvoTo;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// The public widget fields are overwritten in Init by name lookup through the base indexer or
/// GameObject.Find, so values assigned in the Inspector do not survive Init.
/// </summary>
public class DialogBattle : UGUIDialogBase
{
    public UIButton ButtonLeft;
    public UIButton ButtonRight;
    public UIButton ButtonAccelerate;

    public UIButton ButtonGameOverToMain;
    public UIButton ButtonBack;

    public UIButton ButtonNextTip;

    public UIButton ButtonToGrowthPanel;

    public UIText TextCountDown;
    public UIText TextGameTime;
    public UIText TextSelfScore;

    public UIText TextDestroyProgress;
    public UIText TextGameOver;

    public UIText TextCool;

    public UIText TextKiller;
    public UIText TextVictim;
    public UIText TextDestroy;

    public UIText TextCountDownTips;
    public UIText TextTrueTeam;

    public UIText TextDescriptionTip;

    public UISlider SliderDestroyProgress;

    public UIText TxtDmgProgress;

    public UIText TextGold;
    public UIText TextAddGold;

    public UIText TextWarningTip;
    public UIText TextTargetTip;
    public UIText TextPlayerName;

    public UIImage ImgTip;

    public UIImage ImageMonsterModel;
    public UIImage ImageCarModel;

    /// <summary>
    /// Init fills these with two monster and four car win icons. OnGameOver indexes them by
    /// position in each team list, so a team list must not be longer than its icon list.
    /// </summary>
    public List<UIImage> ImgMonsterWinList = new List<UIImage>();
    public List<UIImage> ImgCarWinList = new List<UIImage>();

    public RectTransform ParentArrow;
    public RectTransform ArrowItem;

    public RectTransform GoldBG;

    public RectTransform ImgStopItRectTrans;
    /// <summary>
    /// UpdateArrow places each arrow's StopIt image this far above the arrow when the rotated
    /// direction has positive z, and this far below otherwise.
    /// </summary>
    public float ImgStopItY = 70.0f;

    //operation tip
    public RectTransform OperationTipBG;

    public UIImage PanelMonsterWin;
    public UIImage PanelCarWin;

    public GameObject KillParent;

    public GameObject DestroyParent;

    public GameObject WinBG;
    public GameObject LoseBG;

    public GameObject jingshi;

    public GameObject chixu;

    public GameObject shuaxin;

    public GameObject shengli;

    public GameObject jiedian;

    //ranking
    public RectTransform RankingListView;

    public RectTransform GamingRankContent;
    public RankingItem GamingRankItem;

    #region CarAndMonster

    public RankingItem ResultRankingItem;

    public RectTransform CarContent;
    public RectTransform MonsterContent;


    /// <summary>
    /// Holds the template row plus five clones from Init, six rows in all. RefreshPlayerRank picks
    /// a row by PlayerRank, so ranks must fall within 0 to 5.
    /// </summary>
    public List<RankingItem> GamingRankItemList = new List<RankingItem>();

    /// <summary>
    /// Holds two cloned rows. The template row goes only to the car list.
    /// </summary>
    public List<RankingItem> MonsterResultRankingItemList = new List<RankingItem>();

    /// <summary>
    /// Holds the template row plus three clones, four rows in all, indexed by PlayerRank in
    /// OnGameOver.
    /// </summary>
    public List<RankingItem> CarResultRankingItemList = new List<RankingItem>();

    #endregion

    public Dictionary<Text, Text> playerTextInfoDic = new Dictionary<Text, Text>();

    public UIPanel PanelMainBattle;
    public UIPanel PanelWaitForReborn;
    public UIPanel PanelGameOver;
    public UIPanel PanelTip;
    public UIPanel PanelBattleMsg;

    public UIPanel PanelResult;
    public UIPanel PanelSelfGrowth;
    public UIPanel PanelWarning;
    public UIPanel PanelTarget;

    /// <summary>
    /// ChangePanel activates the entry whose index equals the EnumPanelBattle value, so the Add
    /// order in Init must match the enum order.
    /// </summary>
    private List<UIPanel> _panleList = new List<UIPanel>();

    private TipInfo _tipInfo;

    public float _arrowHalfHeight;
    public float _halfCanvasWidth;
    public float _halfCanvasHeight;

    /// <summary>
    /// Records the progress value at the last colour change of TxtDmgProgress. The text colour
    /// changes only after progress rises more than 0.1 past it.
    /// </summary>
    private float lastColor_G;
    private float curColor_G;

    /// <summary>
    /// Holds the damage percentages 20, 40, 60 and 80 in ascending order. UpdateDestroyProgress
    /// dequeues one each time progress reaches the head value.
    /// </summary>
    private Queue<int> _destroyWarningQueue = new Queue<int>();
    private Queue<string> _warningInfoQueue = new Queue<string>();

    /// <summary>
    /// Null means no warning chain is running. ShowDestroyWarningMsg starts a chain only in that
    /// state, and ShowNextWarningMsg resets it to null when the queue drains.
    /// </summary>
    private Tween _warningMsgTween;

    private TimeSpan _currentTimeSpan;

    /// <summary>
    /// A watchdog restarted on every game-time update. If it expires before the next update and the
    /// game is not over, the client disconnects.
    /// </summary>
    private Tween _connectDetectTween = null;

    private PlayerData _toGetPlayerData = null;

    private bool _isSelfWin = false;

    /// <summary>
    /// Set by OnGameOver so that a pending watchdog expiry does nothing after the result arrives.
    /// </summary>
    private bool bIsGameOver = false;

    private Vector3 arrowRotation;
    private RectTransform arrowRectTransform;

    private Vector3 _direction;

    /// <summary>
    /// Scratch values shared by UpdateArrow and UpdateCenterBuildingPos. Both overwrite them on
    /// every tick, so they carry no state between calls.
    /// </summary>
    private float x;
    private float y;
    private float deltaX;
    private float deltaY;

    private ArrowUiInfo tmpArrowUiInfo;

    private float _angle;

    private Vector3 _worldToScreenPos;

    /// <summary>
    /// Stays at zero until SetCenterBuildingPos is called. BroadCastProtectWallDestroyMsg
    /// substitutes (0, 0, -10) when it is still zero.
    /// </summary>
    private Vector3 _centerBuildingPos;
    private ArrowUiInfo _centerBuildingArrowInfo;

    #region Enum

    /// <summary>
    /// The values are used as indices into _panleList, so reordering them changes which panel
    /// ChangePanel shows.
    /// </summary>
    public enum EnumPanelBattle
    {
        PanelMainBattle,
        PanelWaitForReborn,
        PanelGameOver,
        PanelTip,
        PanelBattleMsg,
        PanelResult,
        PanelSelfGrowth,
        PanelWarning,
        PanelTarget
    }

    #endregion

    /// <summary>
    /// Lookups come first, then cloning, panel registration, listeners and timers. ChangePanel at
    /// the end depends on _panleList already being filled.
    /// </summary>
    public override void Init(GameObject obj)
    {
        base.Init(obj);
        ButtonLeft = this["ButtonLeft"] as UIButton;
        ButtonRight = this["ButtonRight"] as UIButton;
        ButtonAccelerate = this["ButtonAccelerate"] as UIButton;
        ButtonToGrowthPanel = this["ButtonToGrowthPanel"] as UIButton;

        ButtonGameOverToMain = this["ButtonGameOverToMain"] as UIButton;
        ButtonBack = this["ButtonBack"] as UIButton;

        ButtonNextTip = this["ButtonNextTip"] as UIButton;
        TextCountDown = this["TextCountDown"] as UIText;
        TextGameTime = this["TextGameTime"] as UIText;
        TextSelfScore = this["TextSelfScore"] as UIText;
        TextDestroyProgress = this["TextDestroyProgress"] as UIText;
        TextGameOver = this["TextGameOver"] as UIText;
        TextCool = this["TextCool"] as UIText;

        TextCountDownTips = this["TextCountDownTips"] as UIText;
        TextTrueTeam = this["TextTrueTeam"] as UIText;
        TextDescriptionTip = this["TextDescriptionTip"] as UIText;

        TxtDmgProgress = this["TxtDmgProgress"] as UIText;

        TextKiller = this["TextKiller"] as UIText;
        TextVictim = this["TextVictim"] as UIText;
        TextDestroy = this["TextDestroy"] as UIText;

        TextGold = this["TextGold"] as UIText;
        TextAddGold = this["TextAddGold"] as UIText;

        TextWarningTip = this["TextWarningTip"] as UIText;

        TextTargetTip = this["TextTargetTip"] as UIText;

        TextPlayerName = this["TextPlayerName"] as UIText;

        ImgTip = this["ImgTip"] as UIImage;

        ImageMonsterModel = this["ImageMonsterModel"] as UIImage;
        ImageCarModel = this["ImageCarModel"] as UIImage;

        // The names are built as ImgMonsterWin0 to ImgMonsterWin1 and ImgCarWin0 to ImgCarWin3.
        for (int i = 0; i < 2; i++)
        {
            ImgMonsterWinList.Add(this["ImgMonsterWin" + i] as UIImage);
        }

        for (int i = 0; i < 4; i++)
        {
            ImgCarWinList.Add(this["ImgCarWin" + i] as UIImage);
        }

        PanelMonsterWin = this["PanelMonsterWin"] as UIImage;
        PanelCarWin = this["PanelCarWin"] as UIImage;

        SliderDestroyProgress = this["SliderDestroyProgress"] as UISlider;

        // GameObject.Find returns only active objects, so these lookups run before the same
        // objects are deactivated below.
        ParentArrow = GameObject.Find("ParentArrow").GetComponent<RectTransform>();
        ArrowItem = GameObject.Find("ArrowItem").GetComponent<RectTransform>();

        GoldBG = GameObject.Find("GoldBG").GetComponent<RectTransform>();

        RankingListView = GameObject.Find("RankingListView").GetComponent<RectTransform>();

        ArrowItem.gameObject.SetActive(false);
        TextCool.gameObject.SetActive(false);
        //panel
        PanelMainBattle = this["PanelMainBattle"] as UIPanel;
        PanelWaitForReborn = this["PanelWaitForReborn"] as UIPanel;
        PanelGameOver = this["PanelGameOver"] as UIPanel;
        PanelTip = this["PanelTip"] as UIPanel;
        PanelBattleMsg = this["PanelBattleMsg"] as UIPanel;
        PanelResult = this["PanelResult"] as UIPanel;
        PanelSelfGrowth = this["PanelSelfGrowth"] as UIPanel;
        PanelWarning = this["PanelWarning"] as UIPanel;
        PanelTarget = this["PanelTarget"] as UIPanel;

        _tipInfo = PanelTip.GetComponent<TipInfo>();

        GamingRankContent = GameObject.Find("GamingRankContent").GetComponent<RectTransform>();
        GamingRankItem = GameObject.Find("GamingRankItem").GetComponent<RankingItem>();

        ResultRankingItem = GameObject.Find("ResultRankingItem").GetComponent<RankingItem>();

        CarContent = GameObject.Find("CarContent").GetComponent<RectTransform>();
        MonsterContent = GameObject.Find("MonsterContent").GetComponent<RectTransform>();

        OperationTipBG = GameObject.Find("OperationTipBG").GetComponent<RectTransform>();

        KillParent = GameObject.Find("KillParent");
        DestroyParent = GameObject.Find("DestroyParent");

        LoseBG = GameObject.Find("LoseBG");
        WinBG = GameObject.Find("WinBG");

        jingshi = GameObject.Find("jingshi");

        chixu = GameObject.Find("chixu");

        shuaxin = GameObject.Find("shuaxin");

        shengli = GameObject.Find("shengli");

        jiedian = GameObject.Find("jiedian");

        chixu.SetActive(false);
        shuaxin.SetActive(false);
        shengli.SetActive(false);
        jiedian.SetActive(false);

        OperationTipBG.gameObject.SetActive(false);

        // DamageBG stays hidden for the first two seconds of the dialog and is then shown.
        DamageBG = GameObject.Find("DamageBG").GetComponent<RectTransform>();
        DamageBG.gameObject.SetActive(false);
        DOVirtual.DelayedCall(2, () =>
        {
            DamageBG.gameObject.SetActive(true);
        });

        // The scene's template row is used as the first ranking slot. The clones are parented
        // under GamingRankContent with unit scale and zero local position so they lay out like the
        // template.
        GamingRankItemList.Add(GamingRankItem);

        for (int i = 0; i < 5; i++)
        {
            RankingItem item = (Instantiate(GamingRankItem)).GetComponent<RankingItem>();
            item.rectTransform().SetParent(GamingRankContent);
            item.transform.localScale = Vector3.one;

            item.transform.localPosition = Vector3.zero;
            GamingRankItemList.Add(item);
        }

        
            // The template row already sits under its own parent and becomes car slot 0. The
            // monster slots are all clones parented under MonsterContent.
            CarResultRankingItemList.Add(ResultRankingItem);
            for (int i = 0; i < 3; i++)
            {
                RankingItem item = (Instantiate(ResultRankingItem)).GetComponent<RankingItem>();
                item.rectTransform().SetParent(CarContent);
                item.transform.localScale = Vector3.one;
                item.transform.localPosition = Vector3.zero;
                CarResultRankingItemList.Add(item);
            }

            for (int i = 0; i < 2; i++)
            {
                RankingItem item = (Instantiate(ResultRankingItem)).GetComponent<RankingItem>();
                item.rectTransform().SetParent(MonsterContent);
                item.transform.localScale = Vector3.one;
                item.transform.localPosition = Vector3.zero;
                MonsterResultRankingItemList.Add(item);
            }
        

        // This order must mirror EnumPanelBattle; see _panleList.
        _panleList.Add(PanelMainBattle);
        _panleList.Add(PanelWaitForReborn);
        _panleList.Add(PanelGameOver);
        _panleList.Add(PanelTip);
        _panleList.Add(PanelBattleMsg);

        _panleList.Add(PanelResult);
        _panleList.Add(PanelSelfGrowth);
        _panleList.Add(PanelWarning);
        _panleList.Add(PanelTarget);

        // The left button sends -1 and the right button sends 1 as the PlayerSwerve direction.
        ButtonLeft.AddOnClickListener(() =>
        {
            OnClickSwere(-1);
        });

        ButtonRight.AddOnClickListener(() =>
        {
            OnClickSwere(1);
        });

        // Opening the growth panel after a win restarts the shengli object, counts the win in
        // PlayTimeTrack and then shows either the rate board or an interstitial. After a loss it
        // only shows the interstitial.
        ButtonToGrowthPanel.AddOnClickListener(() =>
        {
            ChangePanel(EnumPanelBattle.PanelSelfGrowth);

            if (_isSelfWin)
            {
                // Deactivating and then reactivating the object makes Unity run OnDisable and
                // OnEnable again, which restarts whatever its components start on enable.
                shengli.SetActive(false);
                shengli.SetActive(true);
            }

            if (_isSelfWin)
            {
                NormalSingleton<PlayerPreference>.Instance.PlayTimeTrack++;

               
                // 判断评分提示
                if (MagicSDKUtil.NeedToShowRateBoard())
                {
                    UGUIDialogManager.Instance.GetInstance<DialogRate>().ShowPanel(true);
                }
                else
                {
                    
                    // 插屏视频
                    MagicSDKUtil.ShowInterstitial();
                }
                
            }
            else
            {
                // 插屏视频
                MagicSDKUtil.ShowInterstitial();
            }
        });

        // 点击回到游戏结算 (胜利.失败界面)
        EventTriggerListener.Get(PanelResult.gameObject).onClick = OnClickPanelResult;

        ButtonGameOverToMain.AddOnClickListener(BackToMain);
        ButtonBack.AddOnClickListener(OnClickBackToMain);

        ButtonAccelerate.AddOnClickListener(OnClickAccelerate);

        //register battle event
        NormalSingleton<Messenger>.Instance.AddEventListener("BATTLE_SCENE_INIT_OK", OnBattleSceneInitOk());
        NormalSingleton<Messenger>.Instance.AddEventListener<GameResult>("onGameOver", OnGameOver);

        NormalSingleton<Messenger>.Instance.AddEventListener<short>("setGameTime", SetGameTime);

        NormalSingleton<Messenger>.Instance.AddEventListener<KillInfo[]>("showKillerMsg", showKillerMsg);
        NormalSingleton<Messenger>.Instance.AddEventListener<string>("showDestroyMsg", showDestroyMsg);

        NormalSingleton<Messenger>.Instance.AddEventListener<List<PlayerRankInfo>>("refreshRankInfo", RefreshPlayerRank);

        NormalSingleton<Messenger>.Instance.AddEventListener<int, int>("PlayerAccelerating", OnPlayerAccelerating);

        NormalSingleton<Messenger>.Instance.AddEventListener<PlayerControl>("onGetMainPlayer", onGetMainPlayer);

        NormalSingleton<Messenger>.Instance.AddEventListener<int>("set_gold", set_gold);

        NormalSingleton<Messenger>.Instance.AddEventListener("showCarDestroyedTooManyWarningMsg", showCarDestroyedTooManyWarningMsg);
        NormalSingleton<Messenger>.Instance.AddEventListener("BroadCastProtectWallDestroyMsg", BroadCastProtectWallDestroyMsg);

        NormalSingleton<Messenger>.Instance.AddEventListener<List<MonsterPosInfo>>("broadcastMonsterPos", RefreshArrowTarget);


        // When reconnecting, the panels are left as they are, and onGetMainPlayer later goes
        // straight to OnGameOn.
        if(CustomDefine.NeedReconnect){

        }else{
            
            ChangePanel(EnumPanelBattle.PanelMainBattle);
        }

        // These are half of 1334 by 750, the screen size assumed by the arrow visibility checks.
        _halfCanvasWidth = 667;
        _halfCanvasHeight = 375;

        _destroyWarningQueue.Enqueue(20);
        _destroyWarningQueue.Enqueue(40);
        _destroyWarningQueue.Enqueue(60);
        _destroyWarningQueue.Enqueue(80);

        // UpdateArrow starts after 2 s and UpdateDestroyProgress after 4 s, and both then repeat
        // every 0.1 s until the object is destroyed.
        InvokeRepeating("UpdateArrow", 2.0f, 0.1f);
        InvokeRepeating("UpdateDestroyProgress", 4.0f, 0.1f);

    }

    /// <summary>
    /// Tapping the result panel moves on to the game-over panel and restarts the shengli object on
    /// a win, the same way the growth button does.
    /// </summary>
    private void OnClickPanelResult(GameObject gameObject)
    {
        
        ChangePanel(EnumPanelBattle.PanelGameOver);

        if (_isSelfWin)
        {
            shengli.SetActive(false);
            shengli.SetActive(true);
        }
    }

    /// <summary>
    /// Shows the operation hint for 6 s and a team goal for 2 s: a monster player is told to
    /// destroy the city, any other player to kill monsters.
    /// </summary>
    private void FirstShowOperationTip()
    {
        ChangePanel(EnumPanelBattle.PanelMainBattle);

        OperationTipBG.gameObject.SetActive(true);

        ShowTargetMsg(CustomDefine.SelfPlayerControl.SelfEntityType.Equals(EnumDefine.EntityType.Monster) ? "DESTROY THE CITYS!" : "KILL THE MONSTERS!");
        DOVirtual.DelayedCall(6, () =>
        {
            OperationTipBG.gameObject.SetActive(false);
        });
    }

    #region BattleEvent

    /// <summary>
    /// Each row is placed at the slot given by PlayerRank rather than its position in the list, so
    /// an unsorted list still lands in rank order.
    /// </summary>
    public void RefreshPlayerRank(List<PlayerRankInfo> rankInfos)
    {
        for (int i = 0; i < rankInfos.Count; i++)
        {
            GamingRankItemList[rankInfos[i].PlayerRank].SetRankInfo(rankInfos[i]);
        }
        TextSelfScore.Text = "SCORE:" + CustomDefine.SelfGameScore;
    }

    private void showDestroyMsg(string msg)
    {
        ShowBattleMsg(EnumDefine.MsgBattleType.Destroy, msg);
    }

    /// <summary>
    /// The array must hold at least two entries: index 0 is the killer and index 1 the victim, each
    /// passed as name and team.
    /// </summary>
    private void showKillerMsg(KillInfo[] killInfos)
    {
        ShowBattleMsg(EnumDefine.MsgBattleType.Kill, killInfos[0].PlayerName, killInfos[0].PlayerTeam, killInfos[1].PlayerName, killInfos[1].PlayerTeam);
    }

    #endregion

    #region UI Response

    public RectTransform DamageBG;

    /// <summary>
    /// Only broadcasts the direction. The player control side handles the actual swerve.
    /// </summary>
    private void OnClickSwere(int direction)
    {
        NormalSingleton<Messenger>.Instance.BroadCastEventMsg("PlayerSwerve", direction);
    }

    /// <summary>
    /// For Kill the arguments are killer name, killer team, victim name and victim team. The team
    /// values must be boxed ints, and 1 gives Monster_Red while any other value gives Car_Blue. For
    /// Destroy only msgs[0] is read and a sound plays.
    /// </summary>
    public void ShowBattleMsg(EnumDefine.MsgBattleType battleType, params object[] msgs)
    {
        PanelBattleMsg.gameObject.SetActive(true);

        bool isKill = battleType.Equals(EnumDefine.MsgBattleType.Kill);

        KillParent.SetActive(isKill);
        DestroyParent.SetActive(!isKill);

        if (isKill)
        {
            TextKiller.Text = msgs[0].ToString();
            TextKiller.text.color = (int)msgs[1] == 1 ? CustomDefine.Monster_Red : CustomDefine.Car_Blue;
            TextVictim.Text = msgs[2].ToString();
            TextVictim.text.color = (int)msgs[3] == 1 ? CustomDefine.Monster_Red : CustomDefine.Car_Blue;
        }
        else
        {
            TextDestroy.Text = msgs[0].ToString();
                 MBSingleton<HQAudioPlayer>.Instance.PlaySoundById(10009u);
        }

        // A newer message restarts the hide timer, so it is shown its full two seconds.
        _battleMsgTween.Kill();
        _battleMsgTween = DOVirtual.DelayedCall(2.0f, () =>
        {
            PanelBattleMsg.gameObject.SetActive(false);
        });
    }

    private Tween _battleMsgTween;

    /// <summary>
    /// Polled every 0.1 s. Progress is a 0–100 percentage from MapInfoManager, scaled to 0–1 for
    /// the slider.
    /// </summary>
    private void UpdateDestroyProgress()
    {
        int curDestroyProgress = NormalSingleton<MapInfoManager>.Instance.CurrentDestroyProgress;
        SliderDestroyProgress.slider.value = curColor_G = (curDestroyProgress / 100.0f);

        TxtDmgProgress.Text = curDestroyProgress + "%";
        // Example: last 0.2 and current 0.35 gives a rise of 0.15, so the colour becomes (1, 0.65,
        // 0), moving from yellow towards red as damage grows.
        if (curColor_G - lastColor_G > 0.1f)
        {
            TxtDmgProgress.text.color = new Color(1.0f, 1.0f - curColor_G, 0.0f);
            lastColor_G = curColor_G;
        }

        // In the tutorial the slider and text still update, but no threshold warnings are raised.
        if (CustomDefine.IsInTutorial)
        {
            return;
        }

        // At most one threshold is consumed per tick. If progress jumps from 10 to 45, the 20%
        // warning fires now and the 40% warning on the next tick 0.1 s later.
        if (_destroyWarningQueue.Count > 0 && curDestroyProgress >= _destroyWarningQueue.Peek())
        {
            ShowDestroyWarningMsg(string.Format("City Damage Reached {0}%！", _destroyWarningQueue.Dequeue()));
            jiedian.SetActive(true);
            DOVirtual.DelayedCall(2, () =>
            {
                jiedian.SetActive(false);
            });
        }
    }

    /// <summary>
    /// Each call schedules its own 2 s hide without cancelling earlier ones, so an earlier timer
    /// can hide a later message early.
    /// </summary>
    private void ShowTargetMsg(string msg)
    {
        PanelTarget.gameObject.SetActive(true);

        TextTargetTip.Text = msg;

        DOVirtual.DelayedCall(2.0f, () =>
        {
            PanelTarget.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// The message is queued first. When a chain is already running, it is shown after the queued
    /// messages ahead of it, 2 s apart.
    /// </summary>
    private void ShowDestroyWarningMsg(string warningMsg, bool showRedBound = true)
    {
        _warningInfoQueue.Enqueue(warningMsg);

        PanelWarning.gameObject.SetActive(true);

        jingshi.SetActive(showRedBound);

        if (_warningMsgTween == null)
        {
            ShowNextWarningMsg();
        }


    }

    /// <summary>
    /// The method calls itself every 2 s through the delayed call until the queue is empty. It then
    /// hides the panel and marks the chain as idle by nulling the tween.
    /// </summary>
    private void ShowNextWarningMsg()
    {
        if (_warningInfoQueue.Count == 0)
        {
            PanelWarning.gameObject.SetActive(false);

            _warningMsgTween.Kill();
            _warningMsgTween = null;
            return;
        }
        else
        {
            TextWarningTip.Text = _warningInfoQueue.Dequeue();
            _warningMsgTween = DOVirtual.DelayedCall(2.0f, ShowNextWarningMsg);
        }
    }

    private void set_gold(int gold)
    {
        TextGold.Text = gold.ToString();
    }

    /// <summary>
    /// A negative value is ignored entirely: no timeout event, no watchdog restart and no display
    /// change. A value of 0 broadcasts onTimeOver and still displays 00:00.
    /// </summary>
    public void SetGameTime(Int16 gameTime)
    {

        if (gameTime < 0)
        {
            return;
        }
        if (gameTime == 0)
        {

            NormalSingleton<Messenger>.Instance.BroadCastEventMsg("onTimeOver");
        }

        if (!CustomDefine.IsInTutorial)
        {


            // Killing the previous watchdog before creating the new one means only the latest
            // update's 7 s window counts.
            if (_connectDetectTween != null)
            {
                _connectDetectTween.Kill();

            }

            _connectDetectTween = DOVirtual.DelayedCall(7, () =>
            {
                if (!bIsGameOver)
                {

                    KBEManager.Instance.onDisconnected();
                    Debug.LogError("disconnect from battle scene");
                    MagicSingleton<MagicSdk>.Instance.SendDisconnectFromGameMsg();


                }

            });

        }
        //设置时间

        _currentTimeSpan = new TimeSpan(0, 0, gameTime);
        // Only the minutes and seconds components of the TimeSpan are shown. For example, 125
        // gives 02:05, and 3725 (1 h 2 min 5 s) also gives 02:05.
        string timeMinute = _currentTimeSpan.Minutes > 9 ? string.Empty + _currentTimeSpan.Minutes : "0" + _currentTimeSpan.Minutes;
        string timeSecond = _currentTimeSpan.Seconds > 9 ? string.Empty + _currentTimeSpan.Seconds : "0" + _currentTimeSpan.Seconds;

        TextGameTime.Text = string.Format("{0}:{1}", timeMinute, timeSecond);
    }

    /// <summary>
    /// Stops the cycling tip loop started by onGetMainPlayer before switching to the main battle
    /// panel and broadcasting GAME_BEGIN.
    /// </summary>
    public void OnGameOn()
    {
        if (_lastTipTween != null)
        {
            _lastTipTween.Kill();
        }
        FirstShowOperationTip();
        NormalSingleton<Messenger>.Instance.BroadCastEventMsg("GAME_BEGIN");

    }


    /// <summary>
    /// bIsGameOver is set at once, but the UI waits 2 s when monsters win and shows immediately
    /// when cars win.
    /// </summary>
    public void OnGameOver(GameResult gameResult)
    {

        bIsGameOver = true;

        float delayTime = 0;

        // A winnerTeamType of 1 is treated as a monster win and any other value as a car win.
        bool isMonsterWin = gameResult.winnerTeamType == 1;

        delayTime = isMonsterWin ? 2 : 0;

        DOVirtual.DelayedCall(delayTime, () =>
        {

            ChangePanel(EnumPanelBattle.PanelResult);

            PanelMonsterWin.gameObject.SetActive(isMonsterWin);
            PanelCarWin.gameObject.SetActive(!isMonsterWin);


            // Example: a monster player wins when winnerTeamType is 1, and a car player wins only
            // when it is exactly 0.
            _isSelfWin = CustomDefine.SelfPlayerControl.SelfEntityType.Equals(EnumDefine.EntityType.Monster) ? 1 == gameResult.winnerTeamType : 0 == gameResult.winnerTeamType;
            WinBG.SetActive(_isSelfWin);
            LoseBG.SetActive(!_isSelfWin);

            MBSingleton<HQAudioPlayer>.Instance.PlaySoundById(_isSelfWin ? 10010u : 10011u);

            TextGameOver.Text = isMonsterWin ? "MONSTER TEAM WIN" : "CAR TEAM WIN";

            // Ranking rows are chosen by PlayerRank, but the win icons are chosen by list position
            // i. A missing model id only logs an error and leaves that icon unchanged.
            for (int i = 0; i < gameResult.monsterTeamInfo.Count; i++)
            {
                MonsterResultRankingItemList[gameResult.monsterTeamInfo[i].PlayerRank].SetRankInfo(gameResult.monsterTeamInfo[i]);


                // The out variable is a reused field, so after the loops it holds the last player
                // data found.
                if (GameDBConfig.Instance.m_playerDataDic.TryGetValue(gameResult.monsterTeamInfo[i].PlayerModelId, out _toGetPlayerData))
                {
                    ImgMonsterWinList[i].image.sprite = Resources.Load<Sprite>("UI/PlayerModelIcon/" + _toGetPlayerData.arrowIcon);
                }
                else
                {
                    Debug.LogError("不包含modelid" + gameResult.monsterTeamInfo[i].PlayerModelId);
                }
            }

            for (int i = 0; i < gameResult.carTeamInfo.Count; i++)
            {
                CarResultRankingItemList[gameResult.carTeamInfo[i].PlayerRank].SetRankInfo(gameResult.carTeamInfo[i]);

                if (GameDBConfig.Instance.m_playerDataDic.TryGetValue(gameResult.carTeamInfo[i].PlayerModelId, out _toGetPlayerData))
                {
                    ImgCarWinList[i].image.sprite = Resources.Load<Sprite>("UI/PlayerModelIcon/" + _toGetPlayerData.arrowIcon);
                }
                else
                {
                    Debug.LogError("不包含modelid" + gameResult.carTeamInfo[i].PlayerModelId);
                }
            }

            // Fills the growth panel now so it is ready when the player opens it from the result
            // screen.
            ShowGrowthPanel(gameResult.toAddGold, CustomDefine.SelfPlayerControl.SelfModel.Name, CustomDefine.SelfPlayerControl.SelfEntityType, CustomDefine.SelfAvatar.modelId);

            // ClearAllMap runs only after the delayed UI update, so for a monster win the map data
            // stays available for those 2 s.
            NormalSingleton<MapInfoManager>.Instance.ClearAllMap();
        });
    }

    /// <summary>
    /// The self model id is looked up with the dictionary indexer, so an unknown id throws
    /// KeyNotFoundException instead of logging.
    /// </summary>
    public void ShowGrowthPanel(int toAddGold, string playerName, EnumDefine.EntityType selfEntityType, int selfModelId)
    {
        TextAddGold.Text = "+" + toAddGold;

        TextPlayerName.Text = playerName;
        if (selfEntityType == EnumDefine.EntityType.Monster)
        {
            ImageCarModel.gameObject.SetActive(false);
            ImageMonsterModel.gameObject.SetActive(true);
            ImageMonsterModel.image.sprite = Resources.Load<Sprite>("UI/PlayerModelIcon/" + GameDBConfig.Instance.m_playerDataDic[selfModelId].arrowIcon);
        }
        else
        {
            ImageCarModel.gameObject.SetActive(true);
            ImageMonsterModel.gameObject.SetActive(false);
            ImageCarModel.image.sprite = Resources.Load<Sprite>("UI/PlayerModelIcon/" + GameDBConfig.Instance.m_playerDataDic[selfModelId].arrowIcon);
        }


    }

    /// <summary>
    /// Each call builds a new lambda that switches to the main battle panel.
    /// </summary>
    private Messenger.Callback OnBattleSceneInitOk()
    {
        return () =>
        {
            ChangePanel(EnumPanelBattle.PanelMainBattle);
        };
    }

    private void OnClickAccelerate()
    {
        NormalSingleton<Messenger>.Instance.BroadCastEventMsg("ReqAccelerate");
    }

    private List<MonsterPosInfo> _targetPosList = new List<MonsterPosInfo>();

    private List<ArrowUiInfo> _arrowUiInfoList = new List<ArrowUiInfo>();

    /// <summary>
    /// An empty list is ignored, so the previous targets stay in place. Arrows are built only once:
    /// in the tutorial on the first non-empty list, otherwise only when exactly two targets arrive.
    /// </summary>
    public void RefreshArrowTarget(List<MonsterPosInfo> monsterPosInfos)
    {
        if (monsterPosInfos.Count == 0)
        {
            return;
        }

        _targetPosList.Clear();
        _targetPosList.AddRange(monsterPosInfos);
        // After the arrows are built their count is fixed, and UpdateArrow indexes arrows by
        // target index, so later lists must not be longer than the first one.
        if (CustomDefine.IsInTutorial && _arrowUiInfoList.Count == 0)
        {
            InitArrowUiInfo();

        }
        else if (_arrowUiInfoList.Count == 0 && monsterPosInfos.Count == 2)
        {
            InitArrowUiInfo();
        }
    }

    /// <summary>
    /// Creates one arrow per current target. Index 0 reuses the scene ArrowItem itself and the rest
    /// are clones under ParentArrow. All start hidden until UpdateArrow decides otherwise.
    /// </summary>
    private void InitArrowUiInfo()
    {
        //result content
        for (int i = 0; i < _targetPosList.Count; i++)
        {
            RectTransform item = ArrowItem;
            if (i != 0)
            {
                item = ((Instantiate(ArrowItem))).GetComponent<RectTransform>();
                item.SetParent(ParentArrow);
                item.localPosition = Vector3.zero;
                item.localScale = Vector3.one;
            }

            ArrowUiInfo arrowUiInfo = item.GetComponent<ArrowUiInfo>();

            // The icon comes from the monster's model data. An unknown MonsterModelId throws
            // KeyNotFoundException from the indexer.
            Sprite tmpSprite = Resources.Load<Sprite>("UI/MonsterArrowIcon/" + GameDBConfig.Instance.m_playerDataDic[_targetPosList[i].MonsterModelId].arrowIcon);

            arrowUiInfo.IconImg.GetComponent<UIImage>().image.sprite = tmpSprite;
            _arrowUiInfoList.Add(arrowUiInfo);

            arrowUiInfo.gameObject.SetActive(false);
        }

        // Half the arrow image height is the distance the arrow is pulled in from the edge point
        // along its direction.
        _arrowHalfHeight = _arrowUiInfoList[0].ArrowImg.sizeDelta.y / 2;
    }

    /// <summary>
    /// These are sector half-widths in degrees for sorting an arrow direction onto the top, right,
    /// bottom or left edge. UpdateCenterBuildingPos overwrites angleBase with 40 in the tutorial,
    /// and UpdateArrow then uses that value too.
    /// </summary>
    private int angleBase = 45;
    private int angleBaseInTutorial = 40;

    /// <summary>
    /// Polled every 0.1 s. For each target it hides the arrow when the target is on screen,
    /// otherwise it points the arrow and pins it near the canvas edge.
    /// </summary>
    private void UpdateArrow()
    {
        if (_arrowUiInfoList.Count == 0 || _targetPosList.Count == 0)
        {
            return;
        }

        for (int i = 0; i < _targetPosList.Count; i++)
        {
            tmpArrowUiInfo = _arrowUiInfoList[i];

            // A target whose x is within 0.1 of -1 has its arrow hidden and is skipped.
            if (Mathf.Abs(1 + _targetPosList[i].MonsterPos.x) < 0.1f)
            {
                tmpArrowUiInfo.gameObject.SetActive(false);
                continue;
            }

            _direction = _targetPosList[i].MonsterPos - CustomDefine.SelfPlayerControl.SelfPosition;

            // The flat direction is rotated 45 degrees about Y before the angle is measured, so
            // the edge sectors are worked out in this rotated frame and not in raw world axes.
            _direction = Quaternion.Euler(0, 45, 0) * _direction;


            _worldToScreenPos = Camera.main.WorldToScreenPoint(_targetPosList[i].MonsterPos);

            // On-screen means x between the arrow half height and 1334 and y between 0 and 750. In
            // that case the target is visible and needs no arrow.
            if (_worldToScreenPos.x <= 1334 && _worldToScreenPos.x >= _arrowHalfHeight && _worldToScreenPos.y < 750 &&
                _worldToScreenPos.y >= 0)
            {
                tmpArrowUiInfo.gameObject.SetActive(false);
                continue;
            }

            tmpArrowUiInfo.gameObject.SetActive(true);
            _direction = _direction.normalized;

            // Atan2(z, x) gives degrees in (-180, 180], where 0 points along rotated +x.
            _angle = Mathf.Rad2Deg * Mathf.Atan2(_direction.z, _direction.x);



            // Example with angleBase 45 and direction (0.6, 0, 0.8): the angle is about 53.1, so
            // the top sector applies, with x = 667 × 0.6 = 400.2 and y = 375.
            if (_angle > angleBase && _angle <= angleBase + 90)
            {
                x = _halfCanvasWidth * _direction.x;
                y = _halfCanvasHeight;
            }
            else if (_angle > -angleBase && _angle <= angleBase)
            {
                x = _halfCanvasWidth;
                y = _halfCanvasHeight * _direction.z;
            }
            else if (_angle > -angleBase - 90 && _angle <= -angleBase)
            {
                x = _halfCanvasWidth * _direction.x;
                y = -_halfCanvasHeight;

            }
            else
            {
                x = -_halfCanvasWidth;
                y = _halfCanvasHeight * _direction.z;
            }

            // Continuing the example with a half height of 20: deltaX = 12 and deltaY = 16, so the
            // position becomes (-388.2, -359) and the arrow's Z rotation is about 143.1.
            deltaX = _arrowHalfHeight * Mathf.Cos(_angle * Mathf.Deg2Rad);
            deltaY = _arrowHalfHeight * Mathf.Sin(_angle * Mathf.Deg2Rad);

            tmpArrowUiInfo.ArrowImg.localRotation = Quaternion.Euler(0, 0, _angle + 90);
            tmpArrowUiInfo.rectTransform().anchoredPosition = new Vector2(-(x - deltaX), -(y - deltaY));

            // Uses the sign of the rotated z direction, with 0 counting as below.
            tmpArrowUiInfo.StopItImg.anchoredPosition = new Vector2(0, _direction.z > 0 ? ImgStopItY : -ImgStopItY);

        }
    }

    /// <summary>
    /// chixu is shown for continueTime seconds, after which the cooldown text appears and counts
    /// down from coolTime, one step per second.
    /// </summary>
    public void OnPlayerAccelerating(int coolTime, int continueTime)
    {
        
        chixu.SetActive(true);

        DOVirtual.DelayedCall(continueTime, () =>
        {
            chixu.SetActive(false);

            ShowAccelerateCoolDown(true);

            CountDownTime(coolTime);

        });
    }

    /// <summary>
    /// Example for 3: it shows 3, 2, 1 and 0 one second apart. At 0 the button is re-enabled and
    /// shuaxin is shown for 1 s.
    /// </summary>
    private void CountDownTime(int time)
    {
     
        TextCool.Text = time.ToString();
        if (time < 1)
        {
            ShowAccelerateCoolDown(false);

            shuaxin.SetActive(true);
            DOVirtual.DelayedCall(1, () =>
            {
                shuaxin.SetActive(false);
            });
            return;
        }


        // The decrement runs in the delay callback and the recursion in OnComplete. Both use the
        // captured local, so the next call receives the reduced value.
        DOVirtual.DelayedCall(1.0f, () =>
        {
            time--;
        }).OnComplete(() =>
        {
            CountDownTime(time);
        });
    }

    /// <summary>
    /// Example for 3: it shows 3, 2, 1 and 0 over three seconds and calls OnGameOn at 0.
    /// </summary>
    public void CountDownGameBeginTime(int time)
    {
        TextCountDownTips.Text = time.ToString();
        if (time < 1)
        {
            OnGameOn();
            return;
        }

        DOVirtual.DelayedCall(1.0f, () =>
        {
            time--;
        }).OnComplete(() =>
        {
            CountDownGameBeginTime(time);
        });
    }

    /// <summary>
    /// The cooldown text and the accelerate button's interactable state are kept opposite to each
    /// other.
    /// </summary>
    public void ShowAccelerateCoolDown(bool bIsShow)
    {
        TextCool.gameObject.SetActive(bIsShow);
        ButtonAccelerate.Interactable = !bIsShow;
    }

    /// <summary>
    /// Like BackToMain, it changes to the main scene, but it also broadcasts BACK_TO_MAIN_SCENE.
    /// </summary>
    private void OnClickBackToMain()
    {
        HQSceneManager.Instance.ChangeScene<MainScene>();
        NormalSingleton<Messenger>.Instance.BroadCastEventMsg("BACK_TO_MAIN_SCENE");
    }

    public void BackToMain()
    {
        HQSceneManager.Instance.ChangeScene<MainScene>();
    }
    #endregion

    /// <summary>
    /// On reconnect it goes straight to OnGameOn. Otherwise it shows the team tip and the 3 s
    /// countdown, but only the first time the main player arrives.
    /// </summary>
    private void onGetMainPlayer(PlayerControl mainPlayer)
    {
        if(CustomDefine.NeedReconnect)
        {
            OnGameOn();
            return;
        }
        // This flag also prevents ButtonNextTip from getting a second click listener.
        if (_hasShownTipPanel)
        {
            return;
        }

        //show player team panel
        string teamName = string.Empty;
        Color tmpColor = Color.white;
        switch (mainPlayer.SelfEntityType)
        {
            case (EnumDefine.EntityType.Monster):
                teamName = "Monster";
                tmpColor = CustomDefine.Monster_Red;
                break;
            case (EnumDefine.EntityType.Car):
                teamName = "Car";
                tmpColor = CustomDefine.Game_Green;
                break;
        }

        ChangePanel(EnumPanelBattle.PanelTip);
        TextTrueTeam.Text = teamName + "  Team";
        TextTrueTeam.text.color = tmpColor;
        ShowPlayTipAnimation();
        CountDownGameBeginTime(3);
        //btn add listenner
        ButtonNextTip.AddOnClickListener(ShowPlayTipAnimation);
        _hasShownTipPanel = true;
    }

    private bool _hasShownTipPanel = false;

    Tween _lastTipTween;

    /// <summary>
    /// Shows the next tip and reschedules itself every 3 s. Pressing the button restarts the 3 s
    /// wait, and OnGameOn kills the loop.
    /// </summary>
    public void ShowPlayTipAnimation()
    {
        _lastTipTween.Kill();

        _tipInfo.ShowNextTips(ImgTip.image, TextDescriptionTip.text, CustomDefine.SelfPlayerControl.SelfEntityType);

        _lastTipTween = DOVirtual.DelayedCall(3.0f, ShowPlayTipAnimation);
    }

    #region OverriceBase

    /// <summary>
    /// The optional callback runs after the panels switch, so it can assume the target panel is
    /// active.
    /// </summary>
    public void ChangePanel(EnumPanelBattle panelType, Action onOpenPanel = null)
    {
        int targetPanelId = (int)panelType;
        for (int i = 0; i < _panleList.Count; i++)
        {
            _panleList[i].gameObject.SetActive(i == targetPanelId);
        }

        if (onOpenPanel != null)
        {
            onOpenPanel();
        }
    }

    /// <summary>
    /// Stops the disconnect watchdog so it cannot fire in the next scene, then removes the Init
    /// listeners and destroys the dialog object.
    /// </summary>
    public override void OnChangeScene()
    {
        base.OnChangeScene();
        _connectDetectTween.Kill();
        _connectDetectTween = null;
        NormalSingleton<Messenger>.Instance.RemoveEventListener("BATTLE_SCENE_INIT_OK", OnBattleSceneInitOk());
        NormalSingleton<Messenger>.Instance.RemoveEventListener<GameResult>("onGameOver", OnGameOver);

        NormalSingleton<Messenger>.Instance.RemoveEventListener<short>("setGameTime", SetGameTime);

        NormalSingleton<Messenger>.Instance.RemoveEventListener<List<PlayerRankInfo>>("refreshRankInfo", RefreshPlayerRank);
        NormalSingleton<Messenger>.Instance.RemoveEventListener<KillInfo[]>("showKillerMsg", showKillerMsg);
        NormalSingleton<Messenger>.Instance.RemoveEventListener<string>("showDestroyMsg", showDestroyMsg);

        NormalSingleton<Messenger>.Instance.RemoveEventListener<int, int>("PlayerAccelerating", OnPlayerAccelerating);

        NormalSingleton<Messenger>.Instance.RemoveEventListener<List<MonsterPosInfo>>("broadcastMonsterPos", RefreshArrowTarget);
        NormalSingleton<Messenger>.Instance.RemoveEventListener<int>("set_gold", set_gold);

        NormalSingleton<Messenger>.Instance.RemoveEventListener<PlayerControl>("onGetMainPlayer", onGetMainPlayer);

        NormalSingleton<Messenger>.Instance.RemoveEventListener("showCarDestroyedTooManyWarningMsg", showCarDestroyedTooManyWarningMsg);
        NormalSingleton<Messenger>.Instance.RemoveEventListener("BroadCastProtectWallDestroyMsg", BroadCastProtectWallDestroyMsg);
        Destroy(this.gameObject);
    }

    #endregion

    /// <summary>
    /// Goes through the shared warning queue with the red bound shown.
    /// </summary>
    public void showCarDestroyedTooManyWarningMsg()
    {
        ShowDestroyWarningMsg("Stop Destroying Buildings!");
    }

    /// <summary>
    /// The warning text is suppressed in the tutorial. For a monster player the scene ArrowItem,
    /// which is also arrow 0 of the monster targets, is reused to point at the central building.
    /// </summary>
    public void BroadCastProtectWallDestroyMsg()
    {
        if (!CustomDefine.IsInTutorial)
        {
            ShowDestroyWarningMsg(
                "Core Building In Danger!！");
        }

        if (CustomDefine.SelfPlayerControl.SelfEntityType.Equals(EnumDefine.EntityType.Monster))
        {
            _centerBuildingArrowInfo = ArrowItem.GetComponent<ArrowUiInfo>();

            // A zero position is treated as not yet set and replaced with (0, 0, -10).
            if (_centerBuildingPos == Vector3.zero)
            {
                _centerBuildingPos = new Vector3(0, 0, -10);
            }

            Sprite tmpSprite = Resources.Load<Sprite>("UI/MonsterArrowIcon/cylinder_empire_Icon");

            _centerBuildingArrowInfo.IconImg.GetComponent<UIImage>().image.sprite = tmpSprite;

            _arrowHalfHeight = _centerBuildingArrowInfo.ArrowImg.sizeDelta.y / 2;

            // Starts a repeating update every 0.1 s after 0.5 s.
            InvokeRepeating("UpdateCenterBuildingPos", 0.5f, 0.1f);
        }
    }

    public void SetCenterBuildingPos(Vector3 pos)
    {
        _centerBuildingPos = pos;
    }

    /// <summary>
    /// Uses the same edge-sector placement as UpdateArrow. It differs in three ways: it hides the
    /// arrow within a squared distance of 50 (about 7.07 units), its on-screen test starts at x =
    /// 0, and it always hides the StopIt image.
    /// </summary>
    public void UpdateCenterBuildingPos()
    {
        _direction = _centerBuildingPos - CustomDefine.SelfPlayerControl.SelfPosition;

        if (_direction.sqrMagnitude < 50)
        {
            _centerBuildingArrowInfo.gameObject.SetActive(false);
            return;
        }

        _direction = Quaternion.Euler(0, 45, 0) * _direction;


        _worldToScreenPos = Camera.main.WorldToScreenPoint(_centerBuildingPos);

        if (_worldToScreenPos.x <= 1334 && _worldToScreenPos.x >= 0 && _worldToScreenPos.y < 750 &&
            _worldToScreenPos.y >= 0)
        {
            _centerBuildingArrowInfo.gameObject.SetActive(false);
            return;
        }

        _centerBuildingArrowInfo.gameObject.SetActive(true);
        _direction = _direction.normalized;

        _angle = Mathf.Rad2Deg * Mathf.Atan2(_direction.z, _direction.x);


        // This overwrites the angleBase field itself, not a local, so from then on the narrower
        // 40-degree sectors apply here and in UpdateArrow.
        if (CustomDefine.IsInTutorial)
        {
            angleBase = angleBaseInTutorial;
        }

        if (_angle > angleBase && _angle <= angleBase + 90)
        {
            x = _halfCanvasWidth * _direction.x;
            y = _halfCanvasHeight;
        }
        else if (_angle > -angleBase && _angle <= angleBase)
        {
            x = _halfCanvasWidth;
            y = _halfCanvasHeight * _direction.z;
        }
        else if (_angle > -angleBase - 90 && _angle <= -angleBase)
        {
            x = _halfCanvasWidth * _direction.x;
            y = -_halfCanvasHeight;

        }
        else
        {
            x = -_halfCanvasWidth;
            y = _halfCanvasHeight * _direction.z;
        }

        deltaX = _arrowHalfHeight * Mathf.Cos(_angle * Mathf.Deg2Rad);
        deltaY = _arrowHalfHeight * Mathf.Sin(_angle * Mathf.Deg2Rad);

        _centerBuildingArrowInfo.ArrowImg.localRotation = Quaternion.Euler(0, 0, _angle + 90);
        _centerBuildingArrowInfo.rectTransform().anchoredPosition = new Vector2(-(x - deltaX), -(y - deltaY));

        _centerBuildingArrowInfo.StopItImg.gameObject.SetActive(false);
    }

    /// <summary>
    /// When shown, the dialog becomes the last sibling so it draws above its siblings. When hidden,
    /// the panels reset to the main battle panel.
    /// </summary>
    public override void ShowDlg(bool bShow)
    {
        base.ShowDlg(bShow);

        if (bShow)
        {
            transform.SetAsLastSibling();
        }
        else
        {

            ChangePanel(EnumPanelBattle.PanelMainBattle);
        }
    }
    /// <summary>
    /// The reborn wait is 10 s for a monster player and 5 s for others. It activates its panel
    /// directly instead of through ChangePanel, so other panels stay as they are.
    /// </summary>
    public void ShowDeathPanel()
    {
        int time = CustomDefine.SelfPlayerControl.SelfEntityType == EnumDefine.EntityType.Monster ? 10 : 5;
        DamageBG.gameObject.SetActive(false);
        PanelWaitForReborn.gameObject.SetActive(true);
        CountDownRebornTime(time);
    }
    /// <summary>
    /// Example for 5: it shows 5 down to 0 one second apart, then hides the reborn panel and shows
    /// DamageBG again.
    /// </summary>
    private void CountDownRebornTime(int time)
    {
        TextCountDown.Text = time.ToString();
        if (time < 1)
        {
            PanelWaitForReborn.gameObject.SetActive(false);
            DamageBG.gameObject.SetActive(true);
            return;
        }


        DOVirtual.DelayedCall(1.0f, () =>
        {
            time--;
        }).OnComplete(() =>
        {
            CountDownRebornTime(time);
        });
    }
}
