// Stand-in for the Unity player's input side: Input.anyKeyDown and the Player calls that click, type, drag,
// press a key and print what is on screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    /// <summary>
    /// Only anyKeyDown exists here, while Unity's Input also reads keys, the mouse, touches and
    /// axes.
    /// </summary>
    public static class Input
    {
        // Set by Player.Key() for the next frame only.
        public static bool anyKeyDown { get; internal set; }
    }

    public static partial class Player
    {
        static readonly Vector2 ScreenCentre = new Vector2(667, 375);

        static partial void AfterFrame()
        {
            Input.anyKeyDown = false;
        }

        public static void Key()
        {
            Input.anyKeyDown = true;
        }

        // Clicks the named object: the click goes to the nearest object from it upwards that handles clicks.
        public static bool Click(string name)
        {
            GameObject go = FindActive(name);
            List<IPointerClickHandler> handlers = Handlers<IPointerClickHandler>(go);
            PointerEventData data = new PointerEventData { position = ScreenCentre };
            foreach (IPointerClickHandler h in handlers)
            {
                Try(() => h.OnPointerClick(data));
            }
            return handlers.Count > 0;
        }

        public static bool Type(string name, string text)
        {
            GameObject go = FindActive(name);
            InputField input = go ? go.GetComponent<InputField>() : null;
            if (!input || !input.isActiveAndEnabled || !input.interactable)
            {
                return false;
            }
            input.text = text;
            return true;
        }

        // Drags the named object (or the nearest one above it that handles drags) dx pixels from the screen centre.
        public static bool Drag(string name, float dx)
        {
            GameObject go = FindActive(name);
            while (go && Handlers<IDragHandler>(go, false).Count == 0)
            {
                go = go.transform.parent ? go.transform.parent.gameObject : null;
            }
            if (!go)
            {
                return false;
            }
            PointerEventData data = new PointerEventData { position = ScreenCentre };
            foreach (IBeginDragHandler h in Handlers<IBeginDragHandler>(go, false))
            {
                Try(() => h.OnBeginDrag(data));
            }
            for (int i = 1; i <= 5; i++)
            {
                data.position = ScreenCentre + new Vector2(dx * i / 5, 0);
                foreach (IDragHandler h in Handlers<IDragHandler>(go, false))
                {
                    Try(() => h.OnDrag(data));
                }
            }
            foreach (IEndDragHandler h in Handlers<IEndDragHandler>(go, false))
            {
                Try(() => h.OnEndDrag(data));
            }
            return true;
        }

        // What a user would see: each canvas's active children with their visible controls, then the world objects.
        public static string Screen()
        {
            StringBuilder sb = new StringBuilder();
            foreach (GameObject root in Roots())
            {
                DumpCanvases(root.transform, sb);
            }
            sb.Append("world:\n");
            Camera cam = Camera.main;
            if (cam)
            {
                Vector3 p = cam.transform.position, r = cam.transform.rotation.eulerAngles;
                sb.Append(string.Format(CultureInfo.InvariantCulture, "  camera ({0:F1}, {1:F1}, {2:F1}) rot ({3:F0}, {4:F0}, {5:F0})\n", p.x, p.y, p.z, r.x, r.y, r.z));
            }
            foreach (GameObject root in Roots())
            {
                DumpWorld(root.transform, sb);
            }
            return sb.ToString();
        }

        static void DumpCanvases(Transform t, StringBuilder sb)
        {
            if (!t.gameObject.activeInHierarchy)
            {
                return;
            }
            if (!t.GetComponent<Canvas>())
            {
                for (int i = 0; i < t.childCount; i++)
                {
                    DumpCanvases(t.GetChild(i), sb);
                }
                return;
            }
            for (int i = 0; i < t.childCount; i++)
            {
                Transform dialog = t.GetChild(i);
                if (!dialog.gameObject.activeSelf)
                {
                    continue;
                }
                sb.Append(dialog.name).Append('\n');
                DumpControls(dialog, sb);
            }
        }

        static void DumpControls(Transform parent, StringBuilder sb)
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                Transform t = parent.GetChild(i);
                if (!t.gameObject.activeSelf)
                {
                    continue;
                }
                string line = null;
                InputField input = t.GetComponent<InputField>();
                Button button = t.GetComponent<Button>();
                Slider slider = t.GetComponent<Slider>();
                Text text = t.GetComponent<Text>();
                Image image = t.GetComponent<Image>();
                if (input)
                {
                    line = " [input]: " + input.text;
                }
                else if (button)
                {
                    line = " [button]" + (button.interactable ? "" : " (disabled)");
                }
                else if (slider)
                {
                    line = " [slider]: " + slider.value.ToString("0.##", CultureInfo.InvariantCulture);
                }
                else if (text && text.text.Length > 0)
                {
                    line = ": " + text.text.Replace("\n", " ");
                }
                else if (image && image.sprite)
                {
                    // A row of like images (life bars) shows as one line with its count.
                    int n = 1;
                    for (; i + 1 < parent.childCount && SameImage(parent.GetChild(i + 1), image.sprite.name); i++)
                    {
                        n++;
                    }
                    line = " [image" + (n > 1 ? " x" + n : "") + "]: " + image.sprite.name;
                }
                if (line != null)
                {
                    sb.Append("  ").Append(t.name).Append(line).Append('\n');
                }
                DumpControls(t, sb);
            }
        }

        static bool SameImage(Transform t, string sprite)
        {
            Image image = t.GetComponent<Image>();
            return t.gameObject.activeSelf && t.childCount == 0 && !t.GetComponent<Button>() && !t.GetComponent<Text>()
                && image && image.sprite && image.sprite.name == sprite;
        }

        // The topmost active objects that have a collider or a renderer (an entity, not its model parts).
        static void DumpWorld(Transform t, StringBuilder sb)
        {
            if (!t.gameObject.activeSelf || t.GetComponent<Canvas>())
            {
                return;
            }
            if (t.GetComponent<Collider>() || t.GetComponent<Renderer>())
            {
                Vector3 p = t.position;
                sb.Append("  ").Append(t.name).Append(string.Format(CultureInfo.InvariantCulture, " ({0:F1}, {1:F1}, {2:F1})\n", p.x, p.y, p.z));
                return;
            }
            for (int i = 0; i < t.childCount; i++)
            {
                DumpWorld(t.GetChild(i), sb);
            }
        }

        // The last active object with that name, scene roots in order, depth first.
        static GameObject FindActive(string name)
        {
            GameObject found = null;
            foreach (GameObject root in Roots())
            {
                FindLast(root.transform, name, ref found);
            }
            return found;
        }

        static void FindLast(Transform t, string name, ref GameObject found)
        {
            if (!t.gameObject.activeSelf)
            {
                return;
            }
            if (t.name == name)
            {
                found = t.gameObject;
            }
            for (int i = 0; i < t.childCount; i++)
            {
                FindLast(t.GetChild(i), name, ref found);
            }
        }

        // The enabled T components of go, or (when bubble) of the nearest object above it that has some.
        static List<T> Handlers<T>(GameObject go, bool bubble = true) where T : class
        {
            List<T> list = new List<T>();
            for (; go && list.Count == 0; go = bubble && go.transform.parent ? go.transform.parent.gameObject : null)
            {
                foreach (Component c in go.GetComponents<Component>())
                {
                    if (c is T h && (!(c is Behaviour b) || b.isActiveAndEnabled))
                    {
                        list.Add(h);
                    }
                }
            }
            return list;
        }

        static void Try(Action call)
        {
            try { call(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }
}
