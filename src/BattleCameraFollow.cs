using DorvoTo;
using UnityEngine;

/// <summary>
/// Keeps the world camera (Camera.main) at a fixed offset above the main player, looking down.
/// </summary>
public class BattleCameraFollow : MBSingleton<BattleCameraFollow>
{
    private Transform _target;

    public BattleCameraFollow()
    {
        this.singletonType = SingletonType.PerSceneInstance;
    }

    public void SetTarget(Transform target)
    {
        _target = target;
        LateUpdate();
    }

    void LateUpdate()
    {
        Camera cam = Camera.main;
        if (!_target || !cam)
        {
            return;
        }
        cam.transform.position = _target.position + new Vector3(0, 12, -10);
        cam.transform.rotation = Quaternion.Euler(50, 0, 0);
    }
}
