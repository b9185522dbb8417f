/*
 * Lets code subscribe to pointer clicks and drags on a UI object by assigning delegates, without
 * writing its own handler component. Get attaches the listener, and the EventSystem then calls the
 * four handler methods, which pass the object and the pointer's screen position on.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace DorvoTo
{
    /// <summary>
    /// Hands pointer clicks and drags on its object to plain delegates.
    /// </summary>
    public class EventTriggerListener : MonoBehaviour, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public delegate void VoidDelegate(GameObject go);
        public delegate void VectorDelegate(GameObject go, Vector2 screenPos);

        /// <summary>
        /// These are public delegate fields: assigning with = replaces any handler set before,
        /// while += adds to it.
        /// </summary>
        public VoidDelegate onClick;
        public VectorDelegate onBeginDrag;
        public VectorDelegate onDrag;
        public VectorDelegate onEndDrag;

        /// <summary>
        /// Reuses an existing listener, so repeated calls on one object share a single component.
        /// </summary>
        public static EventTriggerListener Get(GameObject go)
        {
            EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
            if (listener == null)
            {
                listener = go.AddComponent<EventTriggerListener>();
            }
            return listener;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // With no delegate set, the event is ignored.
            if (onClick != null) onClick(gameObject);
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            // eventData.position is the pointer's position in screen pixels.
            if (onBeginDrag != null) onBeginDrag(gameObject, eventData.position);
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (onDrag != null) onDrag(gameObject, eventData.position);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (onEndDrag != null) onEndDrag(gameObject, eventData.position);
        }
    }
}
