using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The on-screen stick: where the finger holds it inside this object's rect gives Horizontal and
/// Vertical in -1..1, and the knob follows the finger; both go back to 0 when the finger lets go.
/// </summary>
public class VirtualJoystick : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler {

	public RectTransform knob;

	private Vector2 input = Vector2.zero;

	public void OnPointerDown (PointerEventData eventData) {
		OnDrag (eventData);
	}

	public void OnDrag (PointerEventData eventData) {
		RectTransform back = transform as RectTransform;
		Vector2 local = eventData.position - (Vector2)back.position;
		input = new Vector2 (local.x / (back.rect.width / 2), local.y / (back.rect.height / 2));
		input = input.magnitude > 1.0f ? input.normalized : input;
		knob.anchoredPosition = new Vector2 (input.x * back.rect.width / 2, input.y * back.rect.height / 2);
	}

	public void OnPointerUp (PointerEventData eventData) {
		input = Vector2.zero;
		knob.anchoredPosition = Vector2.zero;
	}

	public float Horizontal () {
		return input.x;
	}

	public float Vertical () {
		return input.y;
	}
}
