/*
 * Declares a per-scene singleton component with no behaviour beyond its singleton mode.
 */
using DorvoTo;
using KBEngine;
using UnityEngine;

public class BattleManager : MBSingleton<BattleManager>
{
    public BattleManager()
    {
        this.singletonType = SingletonType.PerSceneInstance;
    }


}
