// Stand-in for the SagoTouch library (formerly imported as CalterelTouch). One TouchDispatcher turns
// the host's pointer (one finger) into touches and sends each new touch first to the single-touch
// observers by priority (lower numbers first; an observer that claims a touch and swallows stops
// it there), then to the enabled touch areas under it, nearest the camera first, until one that
// swallows touches; each tells the observers on its object.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SagoTouch
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Cancelled }

    public class Touch
    {
        /// <summary>A tap ends within this time, having moved less than TapInches.</summary>
        public const float TapDuration = 0.3f, TapInches = 0.1f;

        public Touch(Vector2 position, float time)
        {
            InitialPosition = Position = position;
            StartTime = time;
            Phase = TouchPhase.Began;
        }

        public TouchPhase Phase { get; internal set; }
        public Vector2 Position { get; internal set; }
        public Vector2 InitialPosition { get; }
        public float StartTime { get; }
        public float EndTime { get; internal set; } = -1f;

        public float Duration => (EndTime >= 0f ? EndTime : Time.time) - StartTime;
        public float DistanceMovedInInches => (Position - InitialPosition).magnitude / Mathf.Max(Screen.dpi, 1f);
        public bool IsBeganOrMoved => Phase == TouchPhase.Began || Phase == TouchPhase.Moved;
        public bool IsStationary => Phase == TouchPhase.Stationary;
        public bool IsCancelledOrEnded => Phase == TouchPhase.Ended || Phase == TouchPhase.Cancelled;
        public bool IsTap => Phase == TouchPhase.Ended && Duration <= TapDuration && DistanceMovedInInches < TapInches;
    }

    public interface ITouchAreaObserver
    {
        void OnTouchDown(TouchArea touchArea, Touch touch);
        void OnTouchUp(TouchArea touchArea, Touch touch);
        void OnTouchCancelled(TouchArea touchArea, Touch touch);
        void OnTouchEnter(TouchArea touchArea, Touch touch);
        void OnTouchExit(TouchArea touchArea, Touch touch);
    }

    public interface ISingleTouchObserver
    {
        bool OnTouchBegan(Touch touch);
        void OnTouchMoved(Touch touch);
        void OnTouchEnded(Touch touch);
        void OnTouchCancelled(Touch touch);
    }

    /// <summary>A rectangle in its object's local space that takes touches, seen through its camera
    /// (the main camera when none is set). Its size comes from its mesh, or Bounds when set.</summary>
    public class TouchArea : MonoBehaviour
    {
        public Camera Camera;
        public Rect Bounds;
        public bool SwallowsTouches = true;

        Camera ActiveCamera => Camera ? Camera : Camera.main;

        Rect LocalBounds
        {
            get
            {
                if (Bounds.width > 0f || Bounds.height > 0f) return Bounds;
                var filter = GetComponentInChildren<MeshFilter>();
                if (filter == null || filter.sharedMesh == null) return Bounds;
                var b = filter.sharedMesh.bounds;
                return new Rect(b.min.x, b.min.y, b.size.x, b.size.y);
            }
        }

        public bool HitTest(Touch touch)
        {
            var cam = ActiveCamera;
            if (cam == null) return false;
            Vector3 world = CameraUtils.TouchToWorldPoint(touch, transform, cam);
            return LocalBounds.Contains(transform.InverseTransformPoint(world));
        }

        internal void Notify(Action<ITouchAreaObserver> send)
        {
            foreach (var observer in GetComponents<ITouchAreaObserver>())
                if (!(observer is Behaviour b) || b.enabled) send(observer);
        }
    }

    public class TouchAreaObserver : MonoBehaviour, ITouchAreaObserver
    {
        public delegate void Delegate(TouchArea touchArea, Touch touch);

        public Delegate TouchDownDelegate { get; set; }

        public void OnTouchDown(TouchArea touchArea, Touch touch) => TouchDownDelegate?.Invoke(touchArea, touch);
        public void OnTouchUp(TouchArea touchArea, Touch touch) { }
        public void OnTouchCancelled(TouchArea touchArea, Touch touch) { }
        public void OnTouchEnter(TouchArea touchArea, Touch touch) { }
        public void OnTouchExit(TouchArea touchArea, Touch touch) { }
    }

    public static class CameraUtils
    {
        /// <summary>The world point under the touch, at the depth of the transform.</summary>
        public static Vector3 TouchToWorldPoint(Touch touch, Transform transform, Camera camera)
        {
            float depth = transform.position.z - camera.transform.position.z;
            return camera.ScreenToWorldPoint(new Vector3(touch.Position.x, touch.Position.y, depth));
        }
    }

    public class TouchDispatcher : MonoBehaviour
    {
        class Entry
        {
            public ISingleTouchObserver Observer;
            public int Priority;
            public bool Swallows;
        }

        static TouchDispatcher s_Instance;
        readonly List<Entry> m_Observers = new List<Entry>();
        readonly List<ISingleTouchObserver> m_Claimed = new List<ISingleTouchObserver>();
        Touch m_Touch;
        readonly List<TouchArea> m_Areas = new List<TouchArea>();
        readonly List<bool> m_InArea = new List<bool>();

        /// <summary>The one dispatcher: the scene's, or one made on first use that outlives scene loads.</summary>
        public static TouchDispatcher Instance
        {
            get
            {
                if (s_Instance) return s_Instance;
                var go = new GameObject("TouchDispatcher");
                DontDestroyOnLoad(go);
                return s_Instance = go.AddComponent<TouchDispatcher>();
            }
        }

        void Awake()
        {
            if (s_Instance) return;
            s_Instance = this;
            DontDestroyOnLoad(gameObject);
        }

        public void Add(ISingleTouchObserver observer, int priority = 0, bool swallowsTouches = true)
        {
            Remove(observer);
            m_Observers.Add(new Entry { Observer = observer, Priority = priority, Swallows = swallowsTouches });
        }

        public void Remove(ISingleTouchObserver observer)
        {
            m_Observers.RemoveAll(e => e.Observer == observer);
            m_Claimed.Remove(observer);
        }

        void Update()
        {
            bool down = Input.GetMouseButton(0);
            Vector2 position = Input.mousePosition;
            if (m_Touch == null)
            {
                if (down) Begin(new Touch(position, Time.time));
                return;
            }
            if (down)
            {
                m_Touch.Phase = position != m_Touch.Position ? TouchPhase.Moved : TouchPhase.Stationary;
                m_Touch.Position = position;
                foreach (var o in m_Claimed.ToArray()) o.OnTouchMoved(m_Touch);
                for (int i = 0; i < m_Areas.Count; i++)
                {
                    var area = m_Areas[i];
                    if (!area) continue;
                    bool inside = area.isActiveAndEnabled && area.HitTest(m_Touch);
                    if (inside != m_InArea[i]) area.Notify(o => { if (inside) o.OnTouchEnter(area, m_Touch); else o.OnTouchExit(area, m_Touch); });
                    m_InArea[i] = inside;
                }
                return;
            }
            var touch = m_Touch;
            touch.Position = position;
            touch.Phase = TouchPhase.Ended;
            touch.EndTime = Time.time;
            m_Touch = null;
            foreach (var o in m_Claimed.ToArray()) o.OnTouchEnded(touch);
            m_Claimed.Clear();
            foreach (var area in m_Areas.ToArray())
                if (area) area.Notify(o => o.OnTouchUp(area, touch));
            m_Areas.Clear();
            m_InArea.Clear();
        }

        void Begin(Touch touch)
        {
            m_Touch = touch;
            foreach (var e in m_Observers.OrderBy(e => e.Priority).ToArray())
            {
                if (!m_Observers.Contains(e) || !e.Observer.OnTouchBegan(touch)) continue;
                m_Claimed.Add(e.Observer);
                if (e.Swallows) return;
            }
            var under = new List<TouchArea>();
            foreach (var root in Engine.Roots())
                foreach (var area in root.GetComponentsInChildren<TouchArea>())
                    if (area.enabled && area.HitTest(touch)) under.Add(area);
            foreach (var area in under.OrderBy(a => a.transform.position.z))
            {
                m_Areas.Add(area);
                m_InArea.Add(true);
                area.Notify(o => o.OnTouchDown(area, touch));
                if (area.SwallowsTouches) break;
            }
        }
    }
}
