// Stand-in for UnityEngine.UI: graphics keep their colour and sprite, buttons their click event, sliders their value.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public virtual Color color { get; set; } = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        public Sprite overrideSprite { get; set; }
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    public class Button : Behaviour
    {
        public Button.ButtonClickedEvent onClick { get; set; } = new Button.ButtonClickedEvent();

        public class ButtonClickedEvent : UnityEvent { }
    }

    public class Slider : Behaviour
    {
        /// <summary>
        /// This stub stores any float as given, unlike Unity's Slider, which clamps value into its
        /// minValue to maxValue range, 0 to 1 by default.
        /// </summary>
        public float value { get; set; }
    }
}

namespace UnityEngine.Video
{
    public class VideoClip : Object { }

    /// <summary>Keeps its clip and whether it plays or is paused.</summary>
    public class VideoPlayer : Behaviour
    {
        public VideoClip clip { get; set; }
        public bool isPlaying { get; private set; }
        public bool isPaused { get; private set; }

        public void Play() { isPlaying = true; isPaused = false; }
        public void Pause() { isPlaying = false; isPaused = true; }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private UnityAction listeners;

        public void AddListener(UnityAction call) => listeners += call;
        public void Invoke() => listeners?.Invoke();
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }

    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
}

namespace UnityEngine.Assertions
{
    /// <summary>Only named in a using directive.</summary>
    public static class Assert { }
}
