using UnityEngine;

namespace MobileBaseBattleData
{
    /// <summary>
    /// Drives the model's Animator: the move loop, and a stop while the player is knocked back.
    /// </summary>
    public class PlayerAnimatorControl : MonoBehaviour
    {
        public Animator SelfAnimator;

        public void PlayMoveAnimation(EnumDefine.EntityType entityType)
        {
            if (!SelfAnimator)
                return;
            SelfAnimator.SetBool(entityType == EnumDefine.EntityType.Monster ? "Walk" : "Drive", true);
            SelfAnimator.SetBool("Move", true);
        }

        public void PlayAnimation(bool bIsPlay)
        {
            if (!SelfAnimator)
                return;
            SelfAnimator.SetBool("Move", bIsPlay);
            if (!bIsPlay)
            {
                SelfAnimator.SetTrigger("Hit");
            }
        }
    }
}
