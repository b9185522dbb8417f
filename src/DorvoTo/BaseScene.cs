using UnityEngine;

namespace DorvoTo
{
    /// <summary>
    /// A game scene's logic. HQSceneManager puts it on a new object once its Unity scene is loaded.
    /// </summary>
    public abstract class BaseScene : MonoBehaviour
    {
        public abstract EnumSceneType SceneType { get; }

        public abstract void OnEnterScene();

        public abstract void OnLeaveScene();
    }
}
