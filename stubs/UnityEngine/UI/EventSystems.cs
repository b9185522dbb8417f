// Stand-in for Unity's UnityEngine.EventSystems pointer handlers and PointerEventData (plain, only what the game calls).
namespace UnityEngine.EventSystems
{
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }

    // Filled by Player.Click / Player.Drag in screen pixels.
    public class PointerEventData
    {
        public Vector2 position;
    }
}
