using UnityEngine;

namespace DorvoTo
{
    /// <summary>
    /// Root of the UI (view UI/UIRoot), kept across scenes. Dialogs go under its Canvas, HUDs under Canvas/Hud.
    /// </summary>
    public class UIRoot : MonoBehaviour
    {
        public Camera Camera2d;
        public Camera Camera3d;
        public GameObject hud;

        void Awake()
        {
            Camera2d = transform.Find("Camera2d").GetComponent<Camera>();
            Camera3d = transform.Find("Camera3d").GetComponent<Camera>();
            hud = transform.Find("Canvas").Find("Hud").gameObject;
        }
    }
}
