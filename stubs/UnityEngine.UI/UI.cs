// Stand-in for UnityEngine.UI and UnityEngine.EventSystems (not the real library): only what the game calls. No renderer or layout: widgets hold their values.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : MonoBehaviour
    {
        [SerializeField] private Color _color = Color.white;
        public Color color { get => _color; set => _color = value; }
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Text : Graphic
    {
        [SerializeField] private string _text = "";
        public string text { get => _text; set => _text = value ?? ""; }
    }

    public class Image : Graphic
    {
        [SerializeField] private Sprite _sprite;
        public Sprite sprite { get => _sprite; set => _sprite = value; }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Selectable : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField] private bool _interactable = true;
        private bool _pointerDown;
        public bool interactable { get => _interactable; set => _interactable = value; }
        protected bool IsPressed() => isActiveAndEnabled && _interactable && _pointerDown;
        public virtual void OnPointerDown(PointerEventData eventData) => _pointerDown = true;
        public virtual void OnPointerUp(PointerEventData eventData) => _pointerDown = false;
    }

    public class Button : Selectable
    {
        /// <summary>
        /// Nothing in this stub invokes onClick, as Button handles no clicks; Unity's Button
        /// invokes it when clicked.
        /// </summary>
        [SerializeField] private UnityEvent _onClick = new UnityEvent();
        public UnityEvent onClick => _onClick ??= new UnityEvent();
    }

    public class Toggle : Selectable
    {
        [SerializeField] private bool _isOn;
        [SerializeField] private UnityEvent<bool> _onValueChanged = new UnityEvent<bool>();
        public UnityEvent<bool> onValueChanged => _onValueChanged ??= new UnityEvent<bool>();
        public bool isOn
        {
            get => _isOn;
            set { if (_isOn == value) return; _isOn = value; onValueChanged.Invoke(value); }
        }
        // A touch (the start's `tap`) is a whole click: it flips the toggle.
        public override void OnPointerDown(PointerEventData eventData) { base.OnPointerDown(eventData); if (isActiveAndEnabled && interactable) isOn = !isOn; }
    }

    public class InputField : Selectable
    {
        /// <summary>
        /// Holds no text and never invokes onEndEdit, unlike Unity's InputField, which raises it
        /// when editing ends.
        /// </summary>
        [SerializeField] private UnityEvent<string> _onEndEdit = new UnityEvent<string>();
        public UnityEvent<string> onEndEdit => _onEndEdit ??= new UnityEvent<string>();
    }

    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : MonoBehaviour
    {
        [SerializeField] private RectTransform _content;
        public RectTransform content { get => _content; set => _content = value; }
        /// <summary>
        /// Both are only stored: nothing moves content or slows velocity, as Unity's ScrollRect
        /// does each frame.
        /// </summary>
        public Vector2 velocity { get; set; }
        public float verticalNormalizedPosition { get; set; } = 1f;
    }

    public class CanvasScaler : MonoBehaviour
    {
        [SerializeField] private Vector2 _referenceResolution = new Vector2(800, 600);
        public Vector2 referenceResolution { get => _referenceResolution; set => _referenceResolution = value; }
    }

    public class GraphicRaycaster : MonoBehaviour { }

    [RequireComponent(typeof(RectTransform))]
    public class ContentSizeFitter : MonoBehaviour { }

    [RequireComponent(typeof(RectTransform))]
    public class AspectRatioFitter : MonoBehaviour
    {
        public enum AspectMode { None, FitInParent }
        [SerializeField] private AspectMode _aspectMode;
        [SerializeField] private float _aspectRatio = 1f;
        public AspectMode aspectMode { get => _aspectMode; set => _aspectMode = value; }
        public float aspectRatio { get => _aspectRatio; set => _aspectRatio = value; }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class EventSystem : MonoBehaviour { }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
        public Vector2 delta { get; set; }
    }
}
