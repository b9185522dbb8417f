using System;
using System.Collections.Generic;
using UnityEngine;

namespace DorvoTo
{
    /// <summary>
    /// Opens views from Resources/UI and keeps one instance per class. A view's root gets the class
    /// named as the view; dialogs go under UIRoot's Canvas, UIRoot itself is kept across scenes.
    /// </summary>
    public class UGUIDialogManager : MBSingleton<UGUIDialogManager>
    {
        private readonly Dictionary<Type, MonoBehaviour> _instanceDic = new Dictionary<Type, MonoBehaviour>();
        private readonly Dictionary<Type, LoadOptions> _optionDic = new Dictionary<Type, LoadOptions>();

        private UGUIDialogManager() : base()
        {
            this.singletonType = SingletonType.GlobalInstance;
        }

        public T GetInstance<T>(bool create = true, LoadOptions options = LoadOptions.ABLoadSync | LoadOptions.CacheMemory) where T : MonoBehaviour
        {
            Type type = typeof(T);
            MonoBehaviour cached;
            if (_instanceDic.TryGetValue(type, out cached))
            {
                if (cached != null)
                {
                    return (T)cached;
                }
                _instanceDic.Remove(type);
            }
            if (!create)
            {
                return null;
            }

            GameObject prefab = Resources.Load<GameObject>("UI/" + type.Name);
            if (prefab == null)
            {
                Debug.LogError("UGUIDialogManager: no view UI/" + type.Name);
                return null;
            }
            bool isRoot = type == typeof(UIRoot);
            Transform canvas = isRoot ? null : GetInstance<UIRoot>().transform.Find("Canvas");
            GameObject go = Instantiate(prefab, canvas);
            go.name = type.Name;
            if (isRoot)
            {
                DontDestroyOnLoad(go);
            }

            T comp = go.AddComponent<T>();
            UGUIDialogBase dialog = comp as UGUIDialogBase;
            if (dialog != null)
            {
                dialog.Init(go);
            }
            _instanceDic[type] = comp;
            _optionDic[type] = options;
            return comp;
        }

        /// <summary>
        /// Called by HQSceneManager before a scene change: every alive dialog gets OnChangeScene, and
        /// those not loaded with NotDestory are destroyed, so the next scene opens fresh ones.
        /// </summary>
        public void OnChangeScene()
        {
            foreach (KeyValuePair<Type, MonoBehaviour> pair in new List<KeyValuePair<Type, MonoBehaviour>>(_instanceDic))
            {
                UGUIDialogBase dialog = pair.Value as UGUIDialogBase;
                if (dialog == null)
                {
                    continue;
                }
                dialog.OnChangeScene();
                if ((_optionDic[pair.Key] & LoadOptions.NotDestory) == 0)
                {
                    Destroy(dialog.gameObject);
                    _instanceDic.Remove(pair.Key);
                }
            }
        }
    }
}
