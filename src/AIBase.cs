/*
 * Declares the AI state set that derived MonoBehaviours can share.
 */
using UnityEngine;

public class AIBase : MonoBehaviour {
    protected enum AIState
    {
        Look_For_Player,//寻找玩家
        Run_After_Player,//追踪玩家
    }
}
