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
        [SerializeField] string m_Text = "";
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
            set { _image = value; }
        }

        public bool IsInteractable() { return interactable; }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        ButtonClickedEvent _onClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return _onClick; }
            set { _onClick = value; }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && IsInteractable())
                _onClick.Invoke();
        }
    }

    public class InputField : Selectable
    {
        [SerializeField] string m_Text = "";

        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }
    }

    public class Slider : Selectable
    {
        public float minValue = 0f;
        public float maxValue = 1f;
        [SerializeField] float m_Value;

        // Kept within [minValue, maxValue] whatever order the limits were set in.
        public float value
        {
            get { return System.Math.Max(minValue, System.Math.Min(maxValue, m_Value)); }
            set { m_Value = value; }
        }
    }
}
