using DorvoTo;
using UnityEngine;

/// <summary>
/// Keeps the world camera (Camera.main) at a fixed offset above the main player, looking down.
/// </summary>
public class BattleCameraFollow : MBSingleton<BattleCameraFollow>
{
    public Vector3 Offset = new Vector3(0, 12, -10);
    public Vector3 Rotation = new Vector3(50, 0, 0);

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
        cam.transform.position = _target.position + Offset;
        cam.transform.rotation = Quaternion.Euler(Rotation);
    }
}
