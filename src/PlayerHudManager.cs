/*
 * Keeps one PlayerHud per PlayerControl in the scene. The HUD is created from the UI/PlayerHud
 * prefab on the first request and the same one is returned afterwards; DisposePlayerHUD
 * unregisters it and destroys its object.
 */
using System.Collections.Generic;
using DorvoTo;
using UnityEngine;

namespace MobileBaseBattleData
{
    /// <summary>
    /// One PlayerHud (view UI/PlayerHud) per player of the scene.
    /// </summary>
    public class PlayerHudManager : MBSingleton<PlayerHudManager>
    {
        private Dictionary<PlayerControl, PlayerHud> _hudDic = new Dictionary<PlayerControl, PlayerHud>();

        public PlayerHudManager()
        {
            this.singletonType = SingletonType.PerSceneInstance;
        }

        public PlayerHud CreateOrGetPlayerHUD(PlayerControl playerControl)
        {
            PlayerHud playerHud;
            // A HUD destroyed elsewhere compares false as a Unity object, so its stale entry is
            // replaced by a fresh instance instead of being returned.
            if (_hudDic.TryGetValue(playerControl, out playerHud) && playerHud)
            {
                return playerHud;
            }
            playerHud = Instantiate(Resources.Load<GameObject>("UI/PlayerHud")).GetComponent<PlayerHud>();
            playerHud.name = "PlayerHud_" + playerControl.Id;
            playerHud.Init(playerControl);
            _hudDic[playerControl] = playerHud;
            return playerHud;
        }

        public void DisposePlayerHUD(PlayerHud playerHud)
        {
            foreach (KeyValuePair<PlayerControl, PlayerHud> pair in _hudDic)
            {
                if (pair.Value == playerHud)
                {
                    _hudDic.Remove(pair.Key);
                    // Breaking right after Remove keeps the foreach valid, because changing a
                    // Dictionary ends any enumeration running over it.
                    break;
                }
            }
            if (playerHud)
            {
                Destroy(playerHud.gameObject);
            }
        }
    }
}
