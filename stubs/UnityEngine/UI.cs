// Stand-in for Unity's UI (UnityEngine.UI, Canvas, CanvasGroup, UnityEvent) and its EventSystem, which turns the
// host's mouse input into pointer down/up/click/drag events for the topmost UI element under the pointer.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> mCalls = new List<UnityAction>();
        public void AddListener(UnityAction call) { mCalls.Add(call); }
        public void RemoveAllListeners() { mCalls.Clear(); }
        public void Invoke() { foreach (UnityAction a in mCalls.ToArray()) a(); }
    }
    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> mCalls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { mCalls.Add(call); }
        public void Invoke(T0 arg) { foreach (UnityAction<T0> a in mCalls.ToArray()) a(arg); }
    }
}

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool blocksRaycasts = true;
        public bool interactable = true;
    }
    public class CanvasRenderer : Component
    {
        [NonSerialized] float mAlpha = 1f;
        /// <summary>
        /// SetAlpha only stores the value, and nothing in this stub reads it, so it changes nothing
        /// drawn; Unity's CanvasRenderer applies it as the alpha of the geometry it renders.
        /// </summary>
        public void SetAlpha(float alpha) { mAlpha = alpha; }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        [NonSerialized] CanvasRenderer mRenderer;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        // Unity keeps a CanvasRenderer beside every Graphic; here it is made on first use.
        public CanvasRenderer canvasRenderer
        {
            get
            {
                if (mRenderer == null) mRenderer = GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>();
                return mRenderer;
            }
        }
    }
    public class Image : Graphic
    {
        public Sprite sprite;
    }
    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Selectable : Behaviour, IPointerDownHandler, IPointerUpHandler
    {
        public bool interactable = true;
        /// <summary>
        /// Both handlers are empty here, so a press changes no selection or visual state, unlike
        /// Unity, where Selectable selects the object on pointer down and updates its transition
        /// state on down and up.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData) { }
        public void OnPointerUp(PointerEventData eventData) { }
        // Interactable also needs every CanvasGroup above it to be interactable.
        internal bool Usable()
        {
            if (!interactable || !isActiveAndEnabled) return false;
            for (Transform t = transform; t != null; t = t.parent)
                foreach (CanvasGroup g in t.gameObject.GetComponents<CanvasGroup>()) if (g.enabled && !g.interactable) return false;
            return true;
        }
    }
    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : Events.UnityEvent { }
        [NonSerialized] ButtonClickedEvent mOnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return mOnClick; } set { mOnClick = value; } }
        public void OnPointerClick(PointerEventData eventData) { if (Usable()) onClick.Invoke(); }
    }
    public class InputField : Selectable
    {
        public class SubmitEvent : Events.UnityEvent<string> { }
        public Text textComponent;
        public Graphic placeholder;
        [NonSerialized] SubmitEvent mOnEndEdit = new SubmitEvent();
        [SerializeField] string mText = string.Empty;
        public SubmitEvent onEndEdit { get { return mOnEndEdit; } set { mOnEndEdit = value; } }
        public string text
        {
            get { return mText; }
            set { mText = value ?? string.Empty; ForceLabelUpdate(); }
        }
        public void ForceLabelUpdate()
        {
            if (textComponent != null) textComponent.text = mText;
            if (placeholder != null) placeholder.enabled = mText.Length == 0;
        }
        // What a player's typing and pressing Enter does: the text changes, then onEndEdit gets it.
        public void Type(string value)
        {
            text = value;
            onEndEdit.Invoke(mText);
        }
    }
    // Scrolls its content vertically by a drag, within the content's bounds. The content is pinned to the top of
    // its viewport (as the game's ListScrollRect lays it out): anchoredPosition.y runs from 0 (first row at the top)
    // to the content's height less the viewport's.
    public class ScrollRect : Behaviour, IBeginDragHandler, IDragHandler
    {
        public RectTransform content;
        public RectTransform viewport;
        [NonSerialized] Vector2 mPointerStart, mContentStart;

        /// <summary>
        /// Unlike Unity's ScrollRect, which by default moves elastically and keeps inertia after
        /// release, this one clamps every drag step hard and stops as soon as the drag stops.
        /// </summary>
        public void OnBeginDrag(PointerEventData eventData)
        {
            mContentStart = content.anchoredPosition;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(viewport, eventData.position, null, out mPointerStart);
        }
        public void OnDrag(PointerEventData eventData)
        {
            RectTransformUtility.ScreenPointToLocalPointInRectangle(viewport, eventData.position, null, out Vector2 pointer);
            float y = Mathf.Clamp(mContentStart.y + pointer.y - mPointerStart.y, 0f, Math.Max(0f, content.rect.height - viewport.rect.height));
            content.anchoredPosition = new Vector2(content.anchoredPosition.x, y);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class BaseEventData { }
    public class PointerEventData : BaseEventData
    {
        /// <summary>
        /// The event system argument is ignored here, whereas Unity's BaseEventData keeps it.
        /// </summary>
        public PointerEventData(EventSystem eventSystem) { }
        public Vector2 position;
        public Vector2 pressPosition;
        public Vector2 delta;
        public bool dragging;
        public bool eligibleForClick;
        public GameObject pointerPress;
        public GameObject pointerDrag;
        public RaycastResult pointerCurrentRaycast;
    }
    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public class EventSystem : Behaviour
    {
        public static EventSystem current;
        public float pixelDragThreshold = 10;
        [NonSerialized] PointerEventData mPointer;
        [NonSerialized] Vector2 mLast;

        void Awake() { current = this; }

        // Every UI graphic under the point, topmost first (the last drawn), skipping those under a CanvasGroup that
        // blocks no raycasts.
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            List<UI.Graphic> drawn = new List<UI.Graphic>();
            foreach (GameObject root in Engine.Roots)
                if (root.GetComponent<Canvas>() != null && root.activeInHierarchy) Collect(root.transform, drawn);
            for (int i = drawn.Count - 1; i >= 0; i--)
                if (drawn[i].rectTransform.ScreenRect().Contains(eventData.position))
                    raycastResults.Add(new RaycastResult { gameObject = drawn[i].gameObject });
        }
        static void Collect(Transform t, List<UI.Graphic> into)
        {
            if (!t.gameObject.activeInHierarchy) return;
            foreach (CanvasGroup g in t.gameObject.GetComponents<CanvasGroup>()) if (g.enabled && !g.blocksRaycasts) return;
            foreach (UI.Graphic g in t.gameObject.GetComponents<UI.Graphic>())
                if (g.enabled && g.raycastTarget && g.rectTransform != null) into.Add(g);
            foreach (Transform c in t.mChildren.ToArray()) Collect(c, into);
        }

        static GameObject Handler<T>(GameObject go) where T : class
        {
            for (Transform t = go == null ? null : go.transform; t != null; t = t.parent)
                foreach (Component c in t.gameObject.mComponents)
                    if (c is T && !c.mDestroyed && (!(c is Behaviour b) || b.isActiveAndEnabled)) return t.gameObject;
            return null;
        }
        static void Execute<T>(GameObject go, Action<T> call) where T : class
        {
            if (go == null) return;
            foreach (Component c in go.mComponents.ToArray())
                if (c is T h && !c.mDestroyed && (!(c is Behaviour b) || b.isActiveAndEnabled)) Engine.Guard(() => call(h));
        }

        /// <summary>
        /// Only the left button is read, so right and middle presses raise no events, unlike
        /// Unity's StandaloneInputModule, which tracks all three mouse buttons.
        /// </summary>
        void Update()
        {
            Vector2 pos = Input.mousePosition;
            if (Input.GetMouseButtonDown(0))
            {
                PointerEventData p = new PointerEventData(this) { position = pos, pressPosition = pos, eligibleForClick = true };
                List<RaycastResult> hits = new List<RaycastResult>();
                RaycastAll(p, hits);
                p.pointerCurrentRaycast = hits.FirstOrDefault();
                GameObject over = p.pointerCurrentRaycast.gameObject;
                p.pointerPress = Handler<IPointerDownHandler>(over) ?? Handler<IPointerClickHandler>(over);
                p.pointerDrag = Handler<IDragHandler>(over);
                mPointer = p; mLast = pos;
                Execute<IPointerDownHandler>(p.pointerPress, h => h.OnPointerDown(p));
            }
            else if (Input.GetMouseButton(0) && mPointer != null)
            {
                PointerEventData p = mPointer;
                p.delta = pos - mLast; p.position = pos;
                if (p.delta != Vector2.zero)
                {
                    mLast = pos;
                    if (!p.dragging && p.pointerDrag != null && (pos - p.pressPosition).magnitude >= pixelDragThreshold)
                    {
                        p.dragging = true;
                        Execute<IBeginDragHandler>(p.pointerDrag, h => h.OnBeginDrag(p));
                        if (p.pointerPress != p.pointerDrag)
                        {
                            Execute<IPointerUpHandler>(p.pointerPress, h => h.OnPointerUp(p));
                            p.eligibleForClick = false;
                            p.pointerPress = null;
                        }
                    }
                    if (p.dragging) Execute<IDragHandler>(p.pointerDrag, h => h.OnDrag(p));
                }
            }
            else if (Input.GetMouseButtonUp(0) && mPointer != null)
            {
                PointerEventData p = mPointer;
                mPointer = null;
                p.delta = pos - mLast; p.position = pos;
                List<RaycastResult> hits = new List<RaycastResult>();
                RaycastAll(p, hits);
                p.pointerCurrentRaycast = hits.FirstOrDefault();
                Execute<IPointerUpHandler>(p.pointerPress, h => h.OnPointerUp(p));
                GameObject clickHandler = Handler<IPointerClickHandler>(p.pointerCurrentRaycast.gameObject);
                if (p.eligibleForClick && clickHandler != null && clickHandler == p.pointerPress)
                    Execute<IPointerClickHandler>(clickHandler, h => h.OnPointerClick(p));
                if (p.dragging) Execute<IEndDragHandler>(p.pointerDrag, h => h.OnEndDrag(p));
            }
        }
    }
}

namespace UnityEngine.UI
{
    // Lays its active children out in a grid from its top-left corner, row by row, giving each the cell size;
    // constraintCount fixes the number of columns (0: as many as fit the width).
    public class GridLayoutGroup : Behaviour
    {
        public Vector2 cellSize = new Vector2(100, 100);
        public Vector2 spacing;
        public int constraintCount;

        void LateUpdate()
        {
            RectTransform self = transform as RectTransform;
            int columns = constraintCount > 0 ? constraintCount : Math.Max(1, (int)((self.sizeDelta.x + spacing.x) / (cellSize.x + spacing.x)));
            int i = 0;
            foreach (Transform child in transform)
            {
                if (!child.gameObject.activeSelf || !(child is RectTransform r)) continue;
                r.sizeDelta = cellSize;
                r.anchoredPosition = new Vector2(-self.sizeDelta.x / 2 + cellSize.x / 2 + (i % columns) * (cellSize.x + spacing.x),
                                                 self.sizeDelta.y / 2 - cellSize.y / 2 - (i / columns) * (cellSize.y + spacing.y));
                i++;
            }
        }
    }
}
