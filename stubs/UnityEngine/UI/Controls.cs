// Stand-in for Unity's UnityEngine.UI controls (Graphic, Text, Image, Selectable, Button, InputField, Slider, Canvas;
// plain, only what the game calls: they keep their state, nothing is drawn).
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class Canvas : Behaviour { }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        string m_Text = "";
        public int fontSize = 14;

        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        Image _image;

        // The target graphic: the Image on the same object, as the editor wires a new control.
        public Image image
        {
            get { return _image ? _image : (_image = GetComponent<Image>() ?? gameObject.AddComponent<Image>()); }
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public UnityEvent onClick { get; } = new UnityEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && interactable)
            {
                onClick.Invoke();
            }
        }
    }

    public class InputField : Selectable
    {
        string m_Text = "";

        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }
    }

    public class Slider : Selectable
    {
        float m_Value;

        // Kept within the default limits 0..1.
        public float value
        {
            get { return System.Math.Max(0f, System.Math.Min(1f, m_Value)); }
            set { m_Value = value; }
        }
    }
}
