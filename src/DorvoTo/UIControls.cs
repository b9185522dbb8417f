/*
 * Thin wrappers over Unity UI components for dialogs to find by name. Each control type gets its
 * component through Need on first use and keeps it cached in a field. There is also a helper that
 * reads a component's RectTransform.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace DorvoTo
{
    /// <summary>
    /// A named control of a view. The Unity component is fetched lazily (else added), because
    /// Awake does not run on inactive objects.
    /// </summary>
    public class UIControl : MonoBehaviour
    {
        /// <summary>
        /// The field is passed by ref so the lookup fills the cache once; later calls return the
        /// stored component.
        /// </summary>
        protected T Need<T>(ref T comp) where T : Component
        {
            if (comp == null)
            {
                comp = GetComponent<T>();
                // If the object lacks the component, it is added silently. A control named as text
                // therefore gets a new, empty Text rather than an error.
                if (comp == null)
                {
                    comp = gameObject.AddComponent<T>();
                }
            }
            return comp;
        }
    }

    public class UIPanel : UIControl
    {
    }

    public class UIText : UIControl
    {
        private Text _text;
        public Text text { get { return Need(ref _text); } }

        /// <summary>
        /// A string shortcut over the Unity Text's content; use text for other settings such as
        /// colour.
        /// </summary>
        public string Text
        {
            get { return text.text; }
            set { text.text = value; }
        }
    }

    public class UIButton : UIControl
    {
        private Button _button;
        public Button button { get { return Need(ref _button); } }

        public bool Interactable
        {
            // Write-only: there is no way to read whether the button is enabled through this
            // control.
            set { button.interactable = value; }
        }

        public void AddOnClickListener(UnityAction call)
        {
            // Listeners add up; nothing here removes them.
            button.onClick.AddListener(call);
        }
    }

    public class UIInputField : UIControl
    {
        private InputField _input;
        private InputField input { get { return Need(ref _input); } }

        public string Text
        {
            get { return input.text; }
            set { input.text = value; }
        }
    }

    public class UIImage : UIControl
    {
        private Image _image;
        public Image image { get { return Need(ref _image); } }
    }

    public class UISlider : UIControl
    {
        private Slider _slider;
        public Slider slider { get { return Need(ref _slider); } }
    }

    public static class ComponentExtension
    {
        public static RectTransform rectTransform(this Component comp)
        {
            // The as cast gives null when the object's transform is not a RectTransform.
            return comp.transform as RectTransform;
        }
    }
}
