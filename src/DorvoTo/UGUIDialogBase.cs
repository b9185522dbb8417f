using System.Collections.Generic;
using UnityEngine;

namespace DorvoTo
{
    /// <summary>
    /// Base of every dialog. UGUIDialogManager adds it to the root of the dialog's view and calls Init.
    /// </summary>
    public class UGUIDialogBase : MonoBehaviour
    {
        private readonly Dictionary<string, UIControl> _ctrlDic = new Dictionary<string, UIControl>();

        /// <summary>
        /// Indexes every control of the view by object name, inactive ones too. The first one of a name wins.
        /// </summary>
        public virtual void Init(GameObject obj)
        {
            foreach (UIControl ctrl in obj.GetComponentsInChildren<UIControl>(true))
            {
                if (!_ctrlDic.ContainsKey(ctrl.name))
                {
                    _ctrlDic.Add(ctrl.name, ctrl);
                }
            }
        }

        public UIControl GetCtrlByName(string ctrlName)
        {
            UIControl ctrl;
            if (!_ctrlDic.TryGetValue(ctrlName, out ctrl))
            {
                Debug.LogError(GetType().Name + " has no control " + ctrlName);
            }
            return ctrl;
        }

        public UIControl this[string ctrlName]
        {
            get { return GetCtrlByName(ctrlName); }
        }

        public virtual void ShowDlg(bool bShow)
        {
            gameObject.SetActive(bShow);
        }

        /// <summary>
        /// Called on every open dialog before the scene changes.
        /// </summary>
        public virtual void OnChangeScene()
        {
            ShowDlg(false);
        }
    }
}
