// Stand-in for UnityEngine.UI.Button, ScrollRect and GridLayoutGroup (Unity engine), headless.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Button : MonoBehaviour
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
		public bool interactable = true;
	}

	public class ScrollRect : MonoBehaviour
	{
		public class ScrollRectEvent : UnityEvent<Vector2> { }
		public RectTransform content;
		public ScrollRectEvent onValueChanged = new ScrollRectEvent();
		float _vertical = 1f;

		// 1 is the top, 0 the bottom; a change tells the listeners (x stays 0: these views scroll vertically).
		public float verticalNormalizedPosition
		{
			get { return _vertical; }
			set { if (value == _vertical) return; _vertical = value; onValueChanged.Invoke(new Vector2(0f, value)); }
		}

		// No drag inertia here, so nothing keeps the content moving.
		public void StopMovement() { }
	}

	public class GridLayoutGroup : MonoBehaviour
	{
		public Vector2 cellSize = new Vector2(100f, 100f);
	}
}
