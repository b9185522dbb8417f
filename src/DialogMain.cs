/*
 * Runs the main menu: it starts matchmaking, handles match and reconnect results, lets the player
 * browse, buy and select car and monster models in a shop, and moves the tutorial forward one step
 * at a time. Init finds controls by name, clones the health icons, registers Messenger listeners
 * (removed again in OnChangeScene) and wires drag callbacks on the shop slider. In the shop,
 * _currentShopType and the per-type selected indexes flow through RefreshShopModel into
 * ShowPlayerModel and ShowPlayerDataInfo, and they set _currentSelectPlayerData, which
 * OnSelectPlayer and the buy flow use. JoinGame shows the match panel and delays the match
 * request, and CancelMatch sets bIsBreakJoin so that the pending request is skipped.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using DorvoTo;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


public class DialogMain : UGUIDialogBase
{

    private UIButton ButtonJoin;
    private UIInputField InputFieldPlayerName;
    private UIButton ButtonShopToHome;
    private UIButton ButtonBuy;
    private UIButton ButtonSelect;
    private UIButton ButtonSetting;
    private UIButton ButtonReConnect;
    private UIPanel PanelJoin;
    private UIPanel PanelReconnect;
    private UIPanel PanelMatch;
    private UIPanel PanelShop;
    private UIButton ButtonCar;
    private UIButton ButtonMonster;
    private UIButton ButtonCancelMatch;
    private UIText TxtMatching;
    private UIText TextGold;
    private UIText TextModelName;
    private UIText TextModelPrice;
    private UIText TextButtonSelect;
    private UIImage ImgSliderShop;
    private UIImage ImgCoin;
    private UIImage ImgHealth;


    /// <summary>
    /// Holds the original icon plus the three clones made in Init, four in all, matching the
    /// four-step loop in ShowPlayerDataInfo.
    /// </summary>
    private List<GameObject> ImgHealthList = new List<GameObject>();
    
    /// <summary>
    /// Each value is used as an index into MainPanelList, so its order must match the Add calls in
    /// Init.
    /// </summary>
    private enum EnumMainPanel
    {
        PanelJoin,
        PanelReconnect,
        PanelMatch,
        PanelShop
    }

    List<UIPanel> MainPanelList = new List<UIPanel>();

    private bool enableClickCarInTutorise;
    /// <summary>
    /// Mirrors the gold shown in TextGold. ShowPlayerDataInfo compares prices against it to decide
    /// whether a model can be bought.
    /// </summary>
    private int _curGold = 0;
    private EnumDefine.ShopType _currentShopType;
    /// <summary>
    /// Stays null until RefreshShopModel assigns the entry at the current index of the current shop
    /// type.
    /// </summary>
    private PlayerData _currentSelectPlayerData;
    
    private List<PlayerModelInfo> _carModelList = new List<PlayerModelInfo>();
    private List<PlayerModelInfo> _monsterModelList = new List<PlayerModelInfo>();
    
    /// <summary>
    /// Zero-based indexes into _monsterModelList and _carModelList. ShowPlayerModel clamps them
    /// into range.
    /// </summary>
    private int _currentSelectMonsterIndex;
    private int _currentSelectCarIndex;
    /// <summary>
    /// Set by CancelMatch and cleared by JoinGame. The delayed match request checks it before
    /// sending.
    /// </summary>
    private bool bIsBreakJoin;

    /// <summary>
    /// Pointer x positions: _lastDragPosX tracks per-frame movement and _beginDragPosX tracks the
    /// total swipe distance.
    /// </summary>
    private float _lastDragPosX;
    private float _beginDragPosX;

    public override void Init(GameObject obj)
    {
        base.Init(obj);

        // The saved model id modulo 10000, minus one, gives a list index: 10003 gives 3 - 1 = 2,
        // while 0 or any multiple of 10000 gives -1, which Max raises to 0.
        _currentSelectMonsterIndex = Mathf.Max(0,(PlayerPreference.Instance.PlayerMonsterModelId % 10000) - 1);//这句专门用于判断第一次登陆的玩家默认
        _currentSelectCarIndex = Mathf.Max(0,(PlayerPreference.Instance.PlayerCarModelId % 10000) - 1);

        ButtonJoin = GetCtrlByName("ButtonJoin") as UIButton;
        ButtonShopToHome = GetCtrlByName("ButtonShopToHome") as UIButton;
        ButtonBuy = GetCtrlByName("ButtonBuy") as UIButton;
        ButtonSelect = GetCtrlByName("ButtonSelect") as UIButton;
        ButtonCar = GetCtrlByName("ButtonCar") as UIButton;
        ButtonMonster = GetCtrlByName("ButtonMonster") as UIButton;
        ButtonSetting = GetCtrlByName("ButtonSetting") as UIButton;
        InputFieldPlayerName = GetCtrlByName("InputFieldPlayerName") as UIInputField;
        
        
        
        ButtonReConnect = GetCtrlByName("ButtonReConnect") as UIButton;

        TxtMatching = GetCtrlByName("TxtMatching") as UIText;
        TextGold = GetCtrlByName("TextGold") as UIText;
        TextModelName = GetCtrlByName("TextModelName") as UIText;
        TextModelPrice = GetCtrlByName("TextModelPrice") as UIText;
        TextButtonSelect = GetCtrlByName("TextButtonSelect") as UIText;
        
        
        ButtonCancelMatch = GetCtrlByName("ButtonCancelMatch") as UIButton;
        ImgSliderShop = GetCtrlByName("ImgSliderShop") as UIImage;
        ImgCoin = GetCtrlByName("ImgCoin") as UIImage;
        ImgHealth = GetCtrlByName("ImgHealth") as UIImage;

        // The three clones share the original's parent. localScale is reset to one because
        // SetParent keeps the world transform and can change the local scale.
        ImgHealthList.Add(ImgHealth.gameObject);
        for (int i = 0; i < 3; i++)
        {
            var health = GameObject.Instantiate(ImgHealth.gameObject);
            health.transform.SetParent(ImgHealth.transform.parent); 
            health.transform.localScale = Vector3.one;
            ImgHealthList.Add(health);
        }
        
        PanelJoin = GetCtrlByName("PanelJoin") as UIPanel;
        PanelReconnect = GetCtrlByName("PanelReconnect") as UIPanel;
        PanelMatch = GetCtrlByName("PanelMatch") as UIPanel;
        PanelShop = GetCtrlByName("PanelShop") as UIPanel;

        // This add order mirrors EnumMainPanel, from PanelJoin (0) to PanelShop (3).
        MainPanelList.Add(PanelJoin);
        MainPanelList.Add(PanelReconnect);
        MainPanelList.Add(PanelMatch);
        MainPanelList.Add(PanelShop);

        InputFieldPlayerName.Text = PlayerPreference.Instance.PlayerName;

        // The join and reconnect buttons both run the same JoinGame flow.
        ButtonJoin.AddOnClickListener(JoinGame);
        ButtonReConnect.AddOnClickListener(JoinGame);
        ButtonCancelMatch.AddOnClickListener(CancelMatch);
        ButtonSelect.AddOnClickListener(OnSelectPlayer);
        ButtonBuy.AddOnClickListener(ReqBuyPlayer);
        ButtonSetting.AddOnClickListener(() =>
        {
            
            MBSingleton<UGUIDialogManager>.Instance.GetInstance<DialogSetting>
                (true,LoadOptions.ABLoadSync | LoadOptions.CacheMemory).ShowDlg(true);
        });
        ButtonShopToHome.AddOnClickListener(() =>
        {
            ChangePanel(EnumMainPanel.PanelJoin);
            MBSingleton<MainCameraFollow>.Instance.SetCameraToMainMenu();
        });

        ButtonCar.AddOnClickListener(OnClickCarBtn);
        
        ButtonMonster.AddOnClickListener(() =>
        {
            ShowShopPanel(EnumDefine.ShopType.Monster);
        });
        
        // Each listener added here is removed in OnChangeScene with the same name, type arguments
        // and delegate, and the two lists must be kept in step.
        Messenger.Instance.AddEventListener("onReconnect", ChangeToReconnectPanel);
        Messenger.Instance.AddEventListener<int,Dictionary<int, List<int>>>("matchResult", OnGetMatchResult);
        Messenger.Instance.AddEventListener<Avatar,Dictionary<int, List<int>>>("reEnterWorld", reEnterWorld);
        Messenger.Instance.AddEventListener("matchFail", ShowMatchFailTip);
        Messenger.Instance.AddEventListener<int>("set_gold", set_gold);
        Messenger.Instance.AddEventListener<List<int>>("onReqAvatarList", OnGetOwnedModelList);
        Messenger.Instance.AddEventListener<int,List<int>>("onBuyAvatar", OnBuyAvatar);

        // All three drag callbacks share _beginDragPosX and _lastDragPosX.
        EventTriggerListener.Get(ImgSliderShop.gameObject).onBeginDrag = OnBeginDrag;
        EventTriggerListener.Get(ImgSliderShop.gameObject).onDrag = OnDrag;
        EventTriggerListener.Get(ImgSliderShop.gameObject).onEndDrag = OnEndDrag;
        
        
        // The indexes into these lists are the same indexes passed to
        // ShopManager.ShowModelByIndex.
        _carModelList.AddRange(MBSingleton<ShopManager>.Instance.CarModelList);
        _monsterModelList.AddRange(MBSingleton<ShopManager>.Instance.MonsterModelList);
        
        InitOwnMoney();
        
        InitMenuModels();
        
        
        // On a pending reconnect, ChangeToReconnectPanel goes straight into JoinGame, which shows
        // the match panel instead of the join panel.
        if (CustomDefine.NeedReconnect)
        {
            ChangeToReconnectPanel();
        }
        else
        {
            ChangePanel(EnumMainPanel.PanelJoin);
        }

        // Runs after the panel choice, so a tutorial step can follow whichever panel was set.
        RefreshTutorialProgress();
    }

    public void OnClickCarBtn()
    {
        ShowShopPanel(EnumDefine.ShopType.Car);
    }

    private void RefreshTutorialProgress()
    {
        // Each call starts at most one step, in the order Welcome, Monster, Shop, Car. Each flag
        // is set after its step starts, so the next call (for example from JoinGame) moves on.
        // NeedTutorise is cleared only at the Car step.
        if (PlayerPreference.Instance.NeedTutorise)
        {
            CustomDefine.IsInTutorial = true;
            if (!CustomDefine.Com_Tutorial_Welcome)
            {
                CustomDefine.CurTutorialEntityType = TutorialManager.TutorialEntityType.Welcome;
                MBSingleton<TutorialManager>.Instance.BeginTutorise(); 
                CustomDefine.Com_Tutorial_Welcome = true;
            }
            else if (!CustomDefine.Com_Tutorial_Monster)
            {
                CustomDefine.CurTutorialEntityType = TutorialManager.TutorialEntityType.Monster;
                MBSingleton<HQSceneManager>.Instance.ChangeScene<TutorialScene>();
                CustomDefine.Com_Tutorial_Monster = true;
            }
            else if (!CustomDefine.Com_Tutorial_Shop)
            {
                CustomDefine.CurTutorialEntityType = TutorialManager.TutorialEntityType.Shop;
                MBSingleton<TutorialManager>.Instance.BeginTutorise(); 
                CustomDefine.Com_Tutorial_Shop = true;
            }
            else if (!CustomDefine.Com_Tutorial_Car)
            {
                CustomDefine.CurTutorialEntityType = TutorialManager.TutorialEntityType.Car;
                MBSingleton<HQSceneManager>.Instance.ChangeScene<TutorialScene>();
                CustomDefine.Com_Tutorial_Car = true;
                PlayerPreference.Instance.NeedTutorise = false;
            }
        }
    }

    public void InitMenuModels()
    {
        MBSingleton<ShopManager>.Instance.ShowMenuModel(EnumDefine.ShopType.Car, PlayerPreference.Instance.PlayerCarModelId);
        MBSingleton<ShopManager>.Instance.ShowMenuModel(EnumDefine.ShopType.Monster, PlayerPreference.Instance.PlayerMonsterModelId);
        MBSingleton<ShopManager>.Instance.ShowMenuModel(EnumDefine.ShopType.None, -1);
    }

    private void InitOwnMoney()
    {
        // With no avatar yet, _curGold stays at its previous value (0 on first use) and the gold
        // text is left unchanged.
        if (CustomDefine.SelfAvatar == null)
        {
            return;
        }
        _curGold = CustomDefine.SelfAvatar.Gold;
        TextGold.Text = _curGold.ToString();
    }

    void ShowMatchFailTip()
    {
        MBSingleton<UGUIDialogManager>.Instance.GetInstance<DialogTip>(true, LoadOptions.ABLoadSync | LoadOptions.CacheMemory).ShowError("Match Fail! Select Unlocked Player! ");
    }

    /// <summary>
    /// Keeps _curGold in step with the display so later affordability checks use the new amount.
    /// </summary>
    void set_gold(int gold)
    {
        TextGold.Text = gold.ToString();
        _curGold = gold;
    }

    void OnGetMatchResult(int resultId, Dictionary<int, List<int>> mapIdDic)
    {
        // Succeed stores the map data and then changes scene, and Fail shows a tip. Any other id
        // does nothing here.
        switch (resultId)
        {
            case (int)EnumDefine.MatchResult.Succeed :
                SetMapInfo(mapIdDic);
                MBSingleton<HQSceneManager>.Instance.ChangeScene<BattleScene>();
                break;
            case (int)EnumDefine.MatchResult.Fail :
                ShowMatchFailTip();
                break;
        }
        
        // For every result, this returns to the join panel and sets bIsBreakJoin, so a delayed
        // match request that has not fired yet is skipped.
        CancelMatch();
    }

    void ChangeToReconnectPanel()
    {
        // A reconnect does not show PanelReconnect here. It reports to the SDK and then rejoins
        // matchmaking through JoinGame.
        MagicSingleton<MagicSdk>.Instance.SendReconnectSuccessInfo();
        JoinGame();
    }
    

    void ChangePanel(EnumMainPanel panel)
    {

        for (int i = 0; i < MainPanelList.Count; i++)
        {
            MainPanelList[i].gameObject.SetActive(i == (int)panel);
        }
        
    }


    private void ShowPlayerDataInfo(PlayerData playerData)
    {
        TextModelName.Text = playerData.Name;

        // For example, hp 2 turns icons 0 and 1 on and icons 2 and 3 off, while hp above 4 shows
        // all four.
        for (int i = 0; i < 4; i++)
        {
            if (i < playerData.hp)
            {
                ImgHealthList[i].SetActive(true);
            }
            else
            {
                ImgHealthList[i].SetActive(false);
            }
        }


        // Ownership is checked against the global owned list. "Selected" means the id equals
        // either the saved car id or the saved monster id.
        var isOwnThis =
            CustomDefine.OwnedPlayerModelIdList.Contains(playerData.modelId);
        var isSelectedThis =
            PlayerPreference.Instance.PlayerMonsterModelId.Equals(playerData.modelId) ||
            PlayerPreference.Instance.PlayerCarModelId.Equals(playerData.modelId);

 

        // A model that is already selected gets a disabled button labelled SELECTED.
        ButtonSelect.Interactable = !isSelectedThis;
        TextButtonSelect.Text = isSelectedThis ? "SELECTED" : "SELECT";

        if (isOwnThis)
        {
            ButtonSelect.gameObject.SetActive(true);
            ButtonBuy.gameObject.SetActive(false);
        }
        else
        {
            ButtonSelect.gameObject.SetActive(false);
            ButtonBuy.gameObject.SetActive(true);
            // The buy button is greyed and disabled when the price exceeds _curGold. For example,
            // 300 gold against a price of 500 disables it.
            var isEnough = _curGold >= playerData.price;
            ButtonBuy.Interactable = isEnough;
            ButtonBuy.button.image.color = isEnough ? CustomDefine.Game_Green : CustomDefine.Game_Gray;

            // A price of -1 would always pass the gold check, so the button is disabled again here
            // and a text replaces the coin price.
            if (playerData.price == -1)
            {
                ButtonBuy.Interactable = false;
                TextModelPrice.Text = "Rate us to get";
                ImgCoin.gameObject.SetActive(false);
                TextModelPrice.text.fontSize = 20;
            }
            else
            {
                TextModelPrice.Text = playerData.price.ToString();
                ImgCoin.gameObject.SetActive(true);
                TextModelPrice.text.fontSize = 25;
            }
        }


    }


    public void ShowShopPanel(EnumDefine.ShopType shopType)
    {
            // _currentShopType must be set before the camera call and RefreshShopModel, because
            // both read it.
            ChangePanel(EnumMainPanel.PanelShop);
            _currentShopType = shopType;
            MBSingleton<MainCameraFollow>.Instance.SetCameraToShopMenu(_currentShopType);            
            RefreshShopModel(EnumDefine.SelectType.Current);
    }

    private void CancelMatch()
    {
        ChangePanel(EnumMainPanel.PanelJoin);
        // Setting the flag also stops a delayed match request that is still pending.
        bIsBreakJoin = true;
    }
    
    private void ShowPreviousPlayerModel()
    {
      
      
    }

    void reEnterWorld(Avatar avatar,Dictionary<int, List<int>> mapIdDic)
    {
        MBSingleton<HQSceneManager>.Instance.ChangeScene<BattleScene>();
        CustomDefine.ReEnterAvatar = avatar;
        SetMapInfo(mapIdDic);
    }
    void SetMapInfo(Dictionary<int, List<int>> mapIdDic)
    {
        // Clears the old dictionary and then replaces the reference with the new one, so any other
        // holder of the old dictionary sees it empty.
        NormalSingleton<MapInfoManager>.Instance.MapIdDic.Clear();
        NormalSingleton<MapInfoManager>.Instance.MapIdDic = mapIdDic;
    }

    void JoinGame()
    {
        // While the tutorial is active, pressing join advances the tutorial instead of matching.
        if (PlayerPreference.Instance.NeedTutorise)
        {
            RefreshTutorialProgress();
            return;
        }

        if (CustomDefine.SelfAvatar == null)
        {
            Debug.LogError("SelfAvatar is null!");
            return;
        } 
        
        // An empty name shows an error. A name longer than 15 characters is cut, so a 20-character
        // name keeps its first 15 and is written back to the field.
        if (InputFieldPlayerName.Text.Length > 0)
        {
            if (InputFieldPlayerName.Text.Length > 15)
            {
                InputFieldPlayerName.Text = InputFieldPlayerName.Text.Substring(0, 15);
            }

            PlayerPreference.Instance.PlayerName = InputFieldPlayerName.Text; 
            
            ChangePanel(EnumMainPanel.PanelMatch);
            // Cleared before scheduling so that an earlier CancelMatch does not suppress this
            // request.
            bIsBreakJoin = false;
            // A reconnect requests at once. Otherwise the integer overload of Random.Range
            // excludes 6, so the wait is 3, 4 or 5 seconds.
            var waitTime = CustomDefine.NeedReconnect ? 0 : UnityEngine.Random.Range(3, 6);
            // The final true makes the DOTween delay ignore Time.timeScale.
            DOVirtual.DelayedCall(waitTime,() =>
            {

                if (!bIsBreakJoin)
                {
                    // The name is read from the field when the delay ends, not when the button was
                    // pressed.
                    CustomDefine.SelfAvatar.reqMatch(InputFieldPlayerName.Text,
                        PlayerPreference.Instance.PlayerCarModelId,
                        PlayerPreference.Instance.PlayerMonsterModelId);
                }
            },true);
        }
        else
        {
            MBSingleton<UGUIDialogManager>.Instance.GetInstance<DialogTip>(true, LoadOptions.ABLoadSync | LoadOptions.CacheMemory).ShowError("playername is error, length < 0!");
        }
        
    }

    public override void OnChangeScene()
    {
        base.OnChangeScene();
        
        Messenger.Instance.RemoveEventListener("onReconnect", ChangeToReconnectPanel);
        Messenger.Instance.RemoveEventListener<int,Dictionary<int, List<int>>>("matchResult", OnGetMatchResult);
        Messenger.Instance.RemoveEventListener<Avatar,Dictionary<int, List<int>>>("reEnterWorld", reEnterWorld);
        Messenger.Instance.RemoveEventListener("matchFail", ShowMatchFailTip);
        Messenger.Instance.RemoveEventListener<int>("set_gold", set_gold);
        Messenger.Instance.RemoveEventListener<List<int>>("onReqAvatarList", OnGetOwnedModelList);

        Messenger.Instance.RemoveEventListener<int, List<int>>("onBuyAvatar",OnBuyAvatar);
        
        
        GameObject.Destroy(this.gameObject);
    }

    public override void ShowDlg(bool bShow)
    {
        base.ShowDlg(bShow);
        // Hiding resets the panel to join, so the dialog reopens there.
        if (!bShow)
        {
            ChangePanel(EnumMainPanel.PanelJoin);
        }
    }

    public void OnGetOwnedModelList(List<int> ownedPlayerList)
    {
        // Replaces the global owned list and refreshes the current model, so the select/buy
        // buttons reflect the new ownership.
        CustomDefine.OwnedPlayerModelIdList.Clear();
        CustomDefine.OwnedPlayerModelIdList.AddRange(ownedPlayerList);
        RefreshShopModel(EnumDefine.SelectType.Current);
    }

    public void OnBuyAvatar(int resultId,List<int> ownedPlayerList)
    {
        switch (resultId)
        {
            case (int) EnumDefine.BuyPlayerResultState.Success:
                CustomDefine.OwnedPlayerModelIdList.Clear();
                CustomDefine.OwnedPlayerModelIdList.AddRange(ownedPlayerList);
                RefreshShopModel(EnumDefine.SelectType.Current);
                
                // The model id divided by 10000 picks the event name: 20001 / 10000 = 2 gives
                // "buy_car", and 10003 gives 1, which gives "buy_monster".
                var state = (_currentSelectPlayerData.modelId / 10000) == 2 ? "buy_car" : "buy_monster";
                MagicSingleton<MagicSdk>.Instance.onEvent(state, _currentSelectPlayerData.modelId.ToString());
                
                MBSingleton<UGUIDialogManager>.Instance.GetInstance<DialogTip>(true, LoadOptions.ABLoadSync | LoadOptions.CacheMemory).ShowInfo("Buy Success");
                
                break;
            case (int) EnumDefine.BuyPlayerResultState.AlreadyBuy:
                MBSingleton<UGUIDialogManager>.Instance.GetInstance<DialogTip>(true, LoadOptions.ABLoadSync | LoadOptions.CacheMemory).ShowInfo("Already Buy");
                break;
            case (int) EnumDefine.BuyPlayerResultState.NotExist:
                MBSingleton<UGUIDialogManager>.Instance.GetInstance<DialogTip>(true, LoadOptions.ABLoadSync | LoadOptions.CacheMemory).ShowInfo("Not Exist");
                break;
            case (int) EnumDefine.BuyPlayerResultState.NotEnoughMoney:
                MBSingleton<UGUIDialogManager>.Instance.GetInstance<DialogTip>(true, LoadOptions.ABLoadSync | LoadOptions.CacheMemory).ShowInfo("Not Enough Money");
                break;
        }
    }
    
    
    public void RefreshShopModel(EnumDefine.SelectType refreshType)
    {
        // An empty owned list is first filled from KBEManager.OwnPlayerList. If it is still empty,
        // the refresh does nothing: no model is shown and no data is updated.
        if (CustomDefine.OwnedPlayerModelIdList.Count == 0)
        {
            CustomDefine.OwnedPlayerModelIdList.AddRange(MBSingleton<KBEManager>.Instance.OwnPlayerList);
            if (CustomDefine.OwnedPlayerModelIdList.Count == 0)
            {
                return;
            }
        }
        
        ShowPlayerModel(refreshType);
        
        // For any other shop type, the previous _currentSelectPlayerData is kept.
        switch (_currentShopType)
        {
            case EnumDefine.ShopType.Car:
                _currentSelectPlayerData = _carModelList[_currentSelectCarIndex].PlayerData;
                break;
            case EnumDefine.ShopType.Monster:
                _currentSelectPlayerData = _monsterModelList[_currentSelectMonsterIndex].PlayerData;
                break;
        }

        if (_currentSelectPlayerData != null)
        {
            ShowPlayerDataInfo(_currentSelectPlayerData);
        }
    }

    public void OnBeginDrag(GameObject go, Vector2 beginPos)
    {
        _beginDragPosX = _lastDragPosX = beginPos.x;
    }

    public void OnDrag(GameObject go,Vector2 dragPos)
    {
        // The movement since the last event is scaled down by 100: a 50-unit move passes 0.5.
        MBSingleton<ShopManager>.Instance.OnDragModelParent(_currentShopType,(dragPos.x - _lastDragPosX)/100f);
        _lastDragPosX = dragPos.x;
    }

    public void OnEndDrag(GameObject go,Vector2 endPos)
    {
        var finallyPos = endPos.x - _beginDragPosX;
        // The total swipe decides the result: for example, +200 goes to the previous model, -200
        // goes to the next, and anything within ±166.75 snaps back to the current one.
        if (finallyPos > 166.75)
        {
            NormalSingleton<Messenger>.Instance.BroadCastEventMsg("onDragPrevious");
            RefreshShopModel(EnumDefine.SelectType.Previous);
        }
        else if (finallyPos < -166.75)
        {
            NormalSingleton<Messenger>.Instance.BroadCastEventMsg("onDragNext");
            RefreshShopModel(EnumDefine.SelectType.Next);
        }
        else
        {
            RefreshShopModel(EnumDefine.SelectType.Current);
        }
        
        Debug.Log("final pos" + finallyPos );
        _beginDragPosX = 0;
    }

    /// <summary>
    /// Only Car and Monster write a preference, but the menu model and the button state are updated
    /// for every type.
    /// </summary>
    private void OnSelectPlayer()
    {
        switch (_currentShopType)
        {
            case EnumDefine.ShopType.Car:
                PlayerPreference.Instance.PlayerCarModelId = _currentSelectPlayerData.modelId;
                break;
            case EnumDefine.ShopType.Monster:
                PlayerPreference.Instance.PlayerMonsterModelId = _currentSelectPlayerData.modelId;
                break;
        }
        
        MBSingleton<ShopManager>.Instance.ShowMenuModel(_currentShopType,_currentSelectPlayerData.modelId);
        ButtonSelect.Interactable = false;
        TextButtonSelect.Text = "SELECTED";

        
    }

    /// <summary>
    /// This only sends the request. The result comes back through the "onBuyAvatar" listener in
    /// OnBuyAvatar.
    /// </summary>
    private void ReqBuyPlayer()
    {
        if (CustomDefine.SelfAvatar != null)
        {
            CustomDefine.SelfAvatar.BuyAvatar(_currentSelectPlayerData.modelId);   
        }
    }

    private void ShowPlayerModel(EnumDefine.SelectType selectType)
    {
        // Previous, Current and Next map to an index step of -1, 0 and +1.
        int offset = 0;
        switch (selectType)
        {
            case EnumDefine.SelectType.Previous:
                offset = -1;
                break;
            case EnumDefine.SelectType.Current:
                offset = 0;
                break;
            case EnumDefine.SelectType.Next:
                offset = 1;
                break;
        }
        
        
        switch (_currentShopType)
        {
            case EnumDefine.ShopType.Monster:
                // The index is clamped instead of wrapping: Previous at index 0 stays at 0, and
                // Next at the last index stays there.
                _currentSelectMonsterIndex = Mathf.Clamp(_currentSelectMonsterIndex + offset, 0,
                    _monsterModelList.Count - 1);
                MBSingleton<ShopManager>.Instance.ShowModelByIndex(_currentShopType, _currentSelectMonsterIndex);
                break;
            case EnumDefine.ShopType.Car:
                _currentSelectCarIndex = Mathf.Clamp(_currentSelectCarIndex + offset, 0,
                    _carModelList.Count - 1);
                MBSingleton<ShopManager>.Instance.ShowModelByIndex(_currentShopType, _currentSelectCarIndex);
                break;
        }
        
      
        
    }
}
