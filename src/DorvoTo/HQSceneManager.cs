using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace DorvoTo
{
    public class HQSceneManager : MBSingleton<HQSceneManager>
    {
        private BaseScene _curScene;
        // Creates the next scene's BaseScene once its Unity scene has loaded.
        private Func<BaseScene> _createNextScene;

        private HQSceneManager() : base()
        {
            this.singletonType = SingletonType.GlobalInstance;
        }

        void Awake()
        {
            SceneManager.sceneLoaded += OnSceneLoaded;
        }

        void OnDestroy()
        {
            SceneManager.sceneLoaded -= OnSceneLoaded;
        }

        /// <summary>
        /// Leaves the current scene and loads the Unity scene named as T. OnEnterScene runs after
        /// the load, so callers may still set data right after this call.
        /// </summary>
        public void ChangeScene<T>() where T : BaseScene
        {
            if (_curScene != null)
            {
                _curScene.OnLeaveScene();
            }
            _curScene = null;
            UGUIDialogManager.Instance.OnChangeScene();
            _createNextScene = () => new GameObject(typeof(T).Name).AddComponent<T>();
            SceneManager.LoadScene(typeof(T).Name);
        }

        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            if (_createNextScene == null)
            {
                return;
            }
            Func<BaseScene> create = _createNextScene;
            _createNextScene = null;
            _curScene = create();
            _curScene.OnEnterScene();
        }
    }
}
