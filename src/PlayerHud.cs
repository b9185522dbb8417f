/*
 * Keeps a player's name label over its model: the player's world position goes through UIRoot's 3D
 * camera to a screen point, then through the 2D camera to a point on the HUD. Init puts the label
 * under the hud and places it once, and LateUpdate places it again every frame.
 */
using DorvoTo;
using UnityEngine;

namespace MobileBaseBattleData
{
    /// <summary>
    /// Name line over a player. It lives under UIRoot's hud and follows its player on screen as
    /// BuildingHud does.
    /// </summary>
    public class PlayerHud : MonoBehaviour
    {
        public UIText PlayerNameText;

        private Transform _targetTransform;
        private Camera _uiCamera;
        private Camera _worldCamera;

        public void Init(PlayerControl selfControl)
        {
            _targetTransform = selfControl.transform;
            UIRoot uiRoot = UGUIDialogManager.Instance.GetInstance<UIRoot>(true, LoadOptions.AssetBundle);
            _uiCamera = uiRoot.Camera2d;
            _worldCamera = uiRoot.Camera3d;
            transform.SetParent(uiRoot.hud.transform);
            transform.localScale = Vector3.one;
            UpdatePos();
        }

        void LateUpdate()
        {
            UpdatePos();
        }

        private void UpdatePos()
        {
            if (!_targetTransform)
                return;
            // Assigning a Vector2 sets z to 0; the 40 is an upward shift in the 2D camera's world
            // units.
            transform.position = (Vector2)(_uiCamera.ScreenToWorldPoint(_worldCamera.WorldToScreenPoint(_targetTransform.position)) + new Vector3(0f, 40f, 0f));
        }
    }
}
