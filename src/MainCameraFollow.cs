/*
 * Moves the main camera between fixed viewpoints for the main menu and the car and monster shops.
 * Awake caches the main camera and three marker transforms under a Cameras object. Each placement
 * copies a marker's position and rotation onto the real camera and tells ShopManager which shop is
 * active. The main menu view snaps at once, while the shop views narrow the field of view and
 * glide the camera there over 0.3 seconds with DOTween.
 */
using UnityEngine;
using DG.Tweening;
using DorvoTo;

public class MainCameraFollow : DorvoTo.MBSingleton<MainCameraFollow>
{
    public Transform Camera3dTrans;
    public Transform MainCameraTrans;
    public Transform MonsterCameraTrans;
    public Transform CarCameraTrans;
    public Vector3 ModelCameraOffset = new Vector3(-20f, 8, 0);
    public float _mainMenuCameraFieldOfView = 46f;
    readonly Vector3 _shopMenuCameraRot = new Vector3(10, 90, 0);
    readonly float _shopMenuCameraFieldOfView = 45f;

    public MainCameraFollow()
    {
        this.singletonType = DorvoTo.SingletonType.PerSceneInstance;
    }

    void Awake()
    {
        this.Camera3dTrans = Camera.main.transform;
        Camera.main.orthographic = false;

        // Needs a GameObject named Cameras with children MainCamera, CarCamera and MonsterCamera;
        // if any is missing, reading its transform throws here.
        var cameras = GameObject.Find("Cameras").transform;
        this.MainCameraTrans = cameras.Find("MainCamera").transform;
        this.CarCameraTrans = cameras.Find("CarCamera").transform;
        this.MonsterCameraTrans = cameras.Find("MonsterCamera").transform;
    }

    public void SetCameraToMainMenu()
    {
        MBSingleton<ShopManager>.Instance.SetShopType(EnumDefine.ShopType.None);
        this.Camera3dTrans.position = this.MainCameraTrans.position;
        this.Camera3dTrans.localRotation = this.MainCameraTrans.rotation;
        Camera.main.fieldOfView = this._mainMenuCameraFieldOfView;
    }

    public void SetCameraToShopMenu(EnumDefine.ShopType currentShopType)
    {
        MBSingleton<ShopManager>.Instance.SetShopType(currentShopType);
        // Other shop types are still passed to ShopManager but leave the camera where it is.
        switch (currentShopType)
        {
            case EnumDefine.ShopType.Car:
                this.QuickMovToTarget(CarCameraTrans.position, CarCameraTrans.rotation);
                break;
            case EnumDefine.ShopType.Monster:
                this.QuickMovToTarget(MonsterCameraTrans.position, MonsterCameraTrans.rotation);
                break;
        }
    }

    public void QuickMovToTarget(Vector3 targetPos, Quaternion targetRot)
    {
        // Rotation and field of view change at once, and only the position is tweened.
        this.Camera3dTrans.localRotation = targetRot;
        Camera.main.fieldOfView = _shopMenuCameraFieldOfView;
        this.Camera3dTrans.DOMove(targetPos, 0.3f, false);
    }

    public Transform GetCamera3DTrans()
    {
        return Camera.main.transform;
    }
}
