/*
 * Runs the shop's 3D model showcase. Awake finds named scene objects and parks the car and monster
 * display parents at fixed base positions. InitPlayerModel spawns models from player data under
 * the matching parent, spaced Model_Space apart along z, and records each one in CarModelList or
 * MonsterModelList. SetShopType shows one parent, while ShowModelByIndex and OnDragModelParent
 * slide it along z to bring a model into view. ShowMenuModel spawns a copy of a listed model under
 * a menu anchor and moves the selection marker onto the original, so Awake must run first and
 * InitPlayerModel before ShowMenuModel.
 */
using System.Collections.Generic;
using DorvoTo;
using UnityEngine;

public class ShopManager : MBSingleton<ShopManager>
{
    /// <summary>
    /// Display parents; moving one along z scrolls every model under it together.
    /// </summary>
    private Transform _carShowParent;
    private Transform _monsterShowParent;
    private Transform _carMenuTrans;
    private Transform _monsterMenuTrans;

    /// <summary>
    /// Parent positions at which the model in slot 0 is in view.
    /// </summary>
    private Vector3 _carCameraBasePos;
    private Vector3 _monsterCameraBasePos;
    /// <summary>
    /// Selection markers, reparented onto the chosen showcase model by ShowMenuModel.
    /// </summary>
    public Transform xuanjue_Car;
    public Transform xuanjue_Monster;

    /// <summary>
    /// Filled only by InitPlayerModel, so a model's position in its list equals its z slot index.
    /// </summary>
    public List<PlayerModelInfo> CarModelList=new List<PlayerModelInfo>();
    public List<PlayerModelInfo> MonsterModelList=new List<PlayerModelInfo>();

    /// <summary>
    /// The z spacing between consecutive shop models.
    /// </summary>
    public const int Model_Space = 10;

    public ShopManager()
    {
        this.singletonType = SingletonType.PerSceneInstance;
    }

    /// <summary>
    /// Moves the parent forward by index slots to cancel the model's local z: for index 2 the
    /// monster parent goes to z 34.5, and the model at local z -20 lands at world z 14.5, the spot
    /// of slot 0 at rest, provided the parent is unrotated and unscaled.
    /// </summary>
    public void ShowModelByIndex(EnumDefine.ShopType curShopType, int index)
    {
        switch (curShopType)
        {
            case EnumDefine.ShopType.Monster:
                _monsterShowParent.position = _monsterCameraBasePos + new Vector3(0, 0, index * Model_Space);
                break;
            case EnumDefine.ShopType.Car:
                _carShowParent.position = _carCameraBasePos + new Vector3(0, 0, index * Model_Space);
                break;
        }
    }

    public void OnDragModelParent(EnumDefine.ShopType curShopType, float dragDelta)
    {
        switch (curShopType)
        {
            case EnumDefine.ShopType.Monster:
                // A model in slot i sits at world z base + offset - 10i, so a positive drag lowers
                // the offset and brings lower slot indices into view.
                _monsterShowParent.position += new Vector3(0, 0, -dragDelta);
                break;
            case EnumDefine.ShopType.Car:
                _carShowParent.position += new Vector3(0, 0, -dragDelta);
                break;
        }
    }

    private void Awake()
    {
        // GameObject.Find returns only active objects; if any named object is missing, reading
        // transform throws and the rest of Awake does not run.
        _monsterShowParent = GameObject.Find("MonsterShowParent").transform;
        _carShowParent = GameObject.Find("CarShowParent").transform;

        _carMenuTrans = GameObject.Find("CarMenuTrans").transform;
        _monsterMenuTrans = GameObject.Find("MonsterMenuTrans").transform;


        CarCameraBasePos = new Vector3(255, 0, 14.5f);
        MonsterCameraBasePos = new Vector3(130, 0, 14.5f);

        _carShowParent.position = CarCameraBasePos;
        _monsterShowParent.position = MonsterCameraBasePos;


        xuanjue_Car = GameObject.Find("xuanjue").transform;
        xuanjue_Monster = GameObject.Find("xuanjue_1").transform;
    }

    public Vector3 CarCameraBasePos
    {
        get { return _carCameraBasePos; }
        set { _carCameraBasePos = value; }
    }

    public Vector3 MonsterCameraBasePos
    {
        get { return _monsterCameraBasePos; }
        set { _monsterCameraBasePos = value; }
    }

    //界面打开时候给界面车 怪显示模型
    public void InitPlayerModel()
    {
        PlayerData tempPlayerData;
        Transform tempTransform;
        int carIndex = 0;
        int monsterIndex = 0;
        foreach (var playerDataPair in GameDBConfig.Instance.m_playerDataDic)
        {
            tempPlayerData = playerDataPair.Value;
            int indexBase = 0;

            // Ids above 30000 are monsters and ids 20001 to 30000 are cars: 30001 goes here, 25000
            // to the car branch, and 20000 or below is skipped with a warning.
            if (tempPlayerData.modelId > 30000)
            {
                indexBase = monsterIndex;
                tempTransform = MBSingleton<ShopModelPoolManager>.Instance.SpawnShopModel(tempPlayerData.modelName,
                    _monsterShowParent);
                if (null != tempTransform)
                {
                    tempTransform.localScale = Vector3.one * 5.47f;

                    tempTransform.localPosition = new Vector3(0, 0.02f, -Model_Space * indexBase);
                    tempTransform.rotation = Quaternion.Euler(0, -55, 0);

                    // The slot counter grows only on a successful spawn, so a model that fails to
                    // spawn leaves no gap in the slots.
                    monsterIndex++;

                    // Position is the world position at spawn time; later parent moves do not
                    // change it.
                    MonsterModelList.Add(new PlayerModelInfo(){SelfTransform = tempTransform,
                        ModelId = tempPlayerData.modelId,
                        Position = tempTransform.position,PlayerData = tempPlayerData });
                }
            }
            else if (tempPlayerData.modelId > 20000)
            {
                indexBase = carIndex;

                tempTransform = MBSingleton<ShopModelPoolManager>.Instance.SpawnShopModel(tempPlayerData.modelName,
                    _carShowParent);
                if (null != tempTransform)
                {
                    tempTransform.localScale = Vector3.one * 7.5f;

                    tempTransform.localPosition = new Vector3(0, 0.18f, -Model_Space * indexBase);
                    tempTransform.rotation = Quaternion.Euler(0, -55, 0);
                    carIndex++;

                    CarModelList.Add(new PlayerModelInfo(){SelfTransform = tempTransform,ModelId = tempPlayerData.modelId,Position = tempTransform.position,PlayerData = tempPlayerData });
                }
                else
                {
                    Debug.LogWarning(tempPlayerData.modelName + "is null!");
                }
            }
            else
            {
                Debug.LogWarning("create model fail modelid is" + tempPlayerData.modelId);
                tempTransform = null;
            }
        }

        // Both parents start hidden until SetShopType reveals one.
        _carShowParent.gameObject.SetActive(false);
        _monsterShowParent.gameObject.SetActive(false);
    }

    //打开shoppanel
    public void SetShopType(EnumDefine.ShopType shopType)
    {
        switch (shopType)
        {
            case EnumDefine.ShopType.Car:
                _carShowParent.gameObject.SetActive(true);
                _monsterShowParent.gameObject.SetActive(false);
                break;
            case EnumDefine.ShopType.Monster:
                _carShowParent.gameObject.SetActive(false);
                _monsterShowParent.gameObject.SetActive(true);
                break;

            // Any other shop type hides both parents.
            default:
                _carShowParent.gameObject.SetActive(false);
                _monsterShowParent.gameObject.SetActive(false);
                break;
        }
    }
    //打开建筑面板显示的模型 ID
    private Transform _lastMenuCar;
    /// <summary>
    /// The copies currently shown in each menu anchor; each is despawned before a new one is
    /// spawned, so repeated calls do not pile up copies.
    /// </summary>
    private Transform _lastMenuMonster;
    public Transform ShowMenuModel(EnumDefine.ShopType curShopType, int modelId)
    {
        Transform retTransform = null;
        switch (curShopType)
        {
            case EnumDefine.ShopType.Car:
                if (_lastMenuCar)
                {
                    MBSingleton<ShopModelPoolManager>.Instance.DespawnShopModel(_lastMenuCar, _carMenuTrans);

                }


                // The showcase original found by id serves both as the template for the copy and
                // as the new parent of the selection marker.
                var tempCarTrans = GetModelTransformByModelId(CarModelList, modelId);
                _lastMenuCar = retTransform = MBSingleton<ShopModelPoolManager>.Instance.SpawnShopModel(tempCarTrans, _carMenuTrans);

                // Parenting the marker to the showcase model makes it follow that model as the
                // display parent scrolls; its position and scale are then local to the model.
                xuanjue_Car.SetParent(tempCarTrans);
                xuanjue_Car.localPosition = new Vector3(0, 0.1f, 0);
                xuanjue_Car.localScale = Vector3.one*0.5f;

     
                break;

            case EnumDefine.ShopType.Monster:
                if (_lastMenuMonster)
                {
                    MBSingleton<ShopModelPoolManager>.Instance.DespawnShopModel(_lastMenuMonster, _monsterMenuTrans);
                }

                var tempMonster = GetModelTransformByModelId(MonsterModelList, modelId);
                _lastMenuMonster = retTransform = MBSingleton<ShopModelPoolManager>.Instance.SpawnShopModel(GetModelTransformByModelId(MonsterModelList, modelId), _monsterMenuTrans);

                xuanjue_Monster.SetParent(tempMonster);
                xuanjue_Monster.localPosition = new Vector3(0,0.3f,0);
                xuanjue_Monster.localScale = Vector3.one;
                break;
        }

        // Whatever the template's transform, the copy is reset to the anchor's origin, unrotated,
        // at scale 7; shop types other than Car and Monster return null.
        if (null != retTransform)
        {
            retTransform.localPosition = Vector3.zero;
            retTransform.localRotation = Quaternion.identity;
            retTransform.localScale = 7 * Vector3.one;
        }

        return retTransform;
    }

    private Transform GetModelTransformByModelId(List<PlayerModelInfo> curPlayerModelInfos, int curModelId)
    {
        // Linear search that returns the first matching id; an absent id logs an error and yields
        // null.
        foreach (PlayerModelInfo curPlayerModelInfo in curPlayerModelInfos)
        {
            if (curPlayerModelInfo.ModelId == curModelId)
            {
                return curPlayerModelInfo.SelfTransform;
            }
        }

        Debug.LogError("未包含modelid" + curModelId);
        return null;
    }

    public void ShowModel()
    {
        
    }
}
