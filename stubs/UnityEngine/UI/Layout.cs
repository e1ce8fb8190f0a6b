// Stand-in for the Unity engine (UnityEngine.UI): ScrollRect, CanvasScaler and ContentSizeFitter. There is no
// layout pass: the scroll position is kept as a normalized value, tied to the scrollbars as in Unity.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

        RectTransform m_Content;
        RectTransform m_Viewport;
        bool m_Horizontal = true;
        bool m_Vertical = true;
        MovementType m_MovementType = MovementType.Elastic;
        bool m_Inertia = true;
        float m_ScrollSensitivity = 1f;
        Scrollbar m_HorizontalScrollbar;
        Scrollbar m_VerticalScrollbar;
        ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        Vector2 m_NormalizedPosition = new Vector2(0f, 1f);
        Vector2 m_Velocity;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }
        public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
        public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }
        public MovementType movementType { get { return m_MovementType; } set { m_MovementType = value; } }
        public bool inertia { get { return m_Inertia; } set { m_Inertia = value; } }
        public float scrollSensitivity { get { return m_ScrollSensitivity; } set { m_ScrollSensitivity = value; } }
        /// <summary>
        /// velocity, inertia and movementType are only stored: nothing here moves the content each
        /// frame, unlike Unity's ScrollRect, which applies them in LateUpdate.
        /// </summary>
        public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
        public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public void StopMovement() { m_Velocity = new Vector2(0f, 0f); }

        public Scrollbar horizontalScrollbar
        {
            get { return m_HorizontalScrollbar; }
            set { Listen(m_HorizontalScrollbar, SetHorizontalNormalizedPosition, false); m_HorizontalScrollbar = value; Listen(value, SetHorizontalNormalizedPosition, isActiveAndEnabled); }
        }
        public Scrollbar verticalScrollbar
        {
            get { return m_VerticalScrollbar; }
            set { Listen(m_VerticalScrollbar, SetVerticalNormalizedPosition, false); m_VerticalScrollbar = value; Listen(value, SetVerticalNormalizedPosition, isActiveAndEnabled); }
        }

        public Vector2 normalizedPosition
        {
            get { return m_NormalizedPosition; }
            set { SetNormalizedPosition(value.x, 0); SetNormalizedPosition(value.y, 1); }
        }
        public float horizontalNormalizedPosition { get { return m_NormalizedPosition.x; } set { SetNormalizedPosition(value, 0); } }
        public float verticalNormalizedPosition { get { return m_NormalizedPosition.y; } set { SetNormalizedPosition(value, 1); } }

        void SetHorizontalNormalizedPosition(float value) { SetNormalizedPosition(value, 0); }
        void SetVerticalNormalizedPosition(float value) { SetNormalizedPosition(value, 1); }

        /// <summary>
        /// Unlike Unity, which moves the content and raises onValueChanged later in LateUpdate,
        /// this only stores the value, updates that axis's scrollbar without notifying it, and
        /// raises the event at once.
        /// </summary>
        protected virtual void SetNormalizedPosition(float value, int axis)
        {
            Vector2 p = m_NormalizedPosition;
            if (axis == 0) { if (p.x == value) return; p.x = value; } else { if (p.y == value) return; p.y = value; }
            m_NormalizedPosition = p;
            Scrollbar bar = axis == 0 ? m_HorizontalScrollbar : m_VerticalScrollbar;
            if (bar != null) bar.SetValueWithoutNotify(value);
            m_OnValueChanged.Invoke(p);
        }

        static void Listen(Scrollbar bar, UnityAction<float> call, bool on)
        {
            if (bar == null) return;
            bar.onValueChanged.RemoveListener(call);
            if (on) bar.onValueChanged.AddListener(call);
        }

        protected override void OnEnable()
        {
            Listen(m_HorizontalScrollbar, SetHorizontalNormalizedPosition, true);
            Listen(m_VerticalScrollbar, SetVerticalNormalizedPosition, true);
        }
        protected override void OnDisable()
        {
            Listen(m_HorizontalScrollbar, SetHorizontalNormalizedPosition, false);
            Listen(m_VerticalScrollbar, SetVerticalNormalizedPosition, false);
        }
    }

    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }

        ScaleMode m_UiScaleMode;
        float m_ScaleFactor = 1f;
        Vector2 m_ReferenceResolution = new Vector2(800f, 600f);
        float m_MatchWidthOrHeight;

        public ScaleMode uiScaleMode { get { return m_UiScaleMode; } set { m_UiScaleMode = value; } }
        /// <summary>
        /// Only stored: no canvas is rescaled here, unlike Unity's CanvasScaler, which applies the
        /// scale on each update.
        /// </summary>
        public float scaleFactor { get { return m_ScaleFactor; } set { m_ScaleFactor = Math.Max(0.01f, value); } }
        public Vector2 referenceResolution { get { return m_ReferenceResolution; } set { m_ReferenceResolution = value; } }
        public float matchWidthOrHeight { get { return m_MatchWidthOrHeight; } set { m_MatchWidthOrHeight = value; } }
    }

    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode { Unconstrained, MinSize, PreferredSize }

        FitMode m_HorizontalFit;
        FitMode m_VerticalFit;

        public FitMode horizontalFit { get { return m_HorizontalFit; } set { m_HorizontalFit = value; } }
        public FitMode verticalFit { get { return m_VerticalFit; } set { m_VerticalFit = value; } }
        // No layout: sizes are not computed.
        public virtual void SetLayoutHorizontal() { }
        public virtual void SetLayoutVertical() { }
    }
}
