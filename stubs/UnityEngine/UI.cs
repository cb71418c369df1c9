// Stand-in for Unity's UI package (UnityEngine.UI, UnityEngine.EventSystems) and UnityEngine.Audio mixer groups (Unity is not on this machine).

namespace UnityEngine.UI
{
	// Nothing is drawn; what the scripts set is kept.
	public class Image : Behaviour
	{
		public Color color = Color.white;
		public Sprite sprite;
	}

	public class Text : Behaviour
	{
		public string text = "";
	}

	public class Slider : Behaviour
	{
		public float value;
	}

	public class ScrollRect : Behaviour
	{
		public RectTransform content;
	}

	public class CanvasScaler : Behaviour
	{
		public Vector2 referenceResolution = new Vector2(800f, 600f);
		public float matchWidthOrHeight;
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData { }

	public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
}

namespace UnityEngine.Audio
{
	public class AudioMixerGroup : Object { }
}
