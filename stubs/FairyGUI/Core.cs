// Stand-in of FairyGUI (events, timers, tweens, GObject, GComponent), written from the project's callers.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FairyGUI
{
    public delegate void EventCallback0();
    public delegate void EventCallback1(EventContext context);
    public delegate void TimerCallback(object param);
    public delegate void GTweenCallback();
    public delegate void ListItemRenderer(int index, GObject item);

    public enum RelationType { Size }

    public class InputEvent
    {
        public KeyCode keyCode;
        public bool isDoubleClick;
    }

    public class EventContext
    {
        public object sender;
        public object data;
        public InputEvent inputEvent = new InputEvent();
    }

    public class EventListener
    {
        readonly List<Delegate> _calls = new List<Delegate>();
        readonly object _owner;

        public EventListener(object owner) { _owner = owner; }

        public void Add(EventCallback0 callback) { Remove(callback); _calls.Add(callback); }
        public void Add(EventCallback1 callback) { Remove(callback); _calls.Add(callback); }
        public void Set(EventCallback0 callback) { _calls.Clear(); _calls.Add(callback); }
        public void Set(EventCallback1 callback) { _calls.Clear(); _calls.Add(callback); }
        public void Remove(EventCallback0 callback) { _calls.Remove(callback); }
        public void Remove(EventCallback1 callback) { _calls.Remove(callback); }

        public void Call(object data = null) { Call(new EventContext { data = data }); }

        internal void Call(EventContext context)
        {
            context.sender = _owner;
            foreach (var d in _calls.ToArray())
            {
                try
                {
                    if (d is EventCallback0 c0) c0();
                    else ((EventCallback1)d)(context);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }

    // Per-frame driver: hooked into the engine's player loop on first use, cleared on PlayerLoop.Reset.
    internal static class Loop
    {
        static readonly object Gate = new object();
        static bool _hooked, _resetHooked;
        static int _mainThread = -1;
        internal static readonly List<GTweener> Tweens = new List<GTweener>();

        internal static bool OffMainThread => _mainThread != -1 && Environment.CurrentManagedThreadId != _mainThread;

        internal static void Ensure()
        {
            lock (Gate)
            {
                if (!_resetHooked)
                {
                    _resetHooked = true;
                    PlayerLoop.OnReset += Reset;
                }
                if (_hooked) return;
                _hooked = true;
            }
            PlayerLoop.Post(() => PlayerLoop.AddUpdate(Tick));
        }

        static void Tick()
        {
            _mainThread = Environment.CurrentManagedThreadId;
            float dt = Time.deltaTime;
            Timers.Current?.Update(dt);
            foreach (var t in Tweens.ToArray())
                t.Step(dt);
            var root = GRoot.Current;
            if (root == null) return;
            foreach (var c in root.Children.ToArray())
            {
                if (c.parent != root || !(c is GComponent com)) continue;
                try { com.CallUpdate(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        static void Reset()
        {
            lock (Gate) _hooked = false;
            _mainThread = -1;
            Tweens.Clear();
            Timers.Current = null;
            GRoot.Current = null;
            Stage.Current = null;
            UIPackage.Clear();
            UIObjectFactory.Clear();
            UIConfig.buttonSound = null;
            UIHost.Clear();
        }
    }

    public class Timers
    {
        sealed class Entry
        {
            public TimerCallback cb;
            public float interval;
            public int repeat, fired, stamp;
            public double elapsed;
        }

        static readonly object InstGate = new object();
        internal static Timers Current;
        readonly object _gate = new object();
        readonly Dictionary<TimerCallback, Entry> _map = new Dictionary<TimerCallback, Entry>();
        readonly List<Entry> _order = new List<Entry>();
        int _tick;

        public static Timers inst
        {
            get
            {
                lock (InstGate)
                {
                    if (Current == null) Current = new Timers();
                }
                Loop.Ensure();
                return Current;
            }
        }

        public void Add(float interval, int repeat, TimerCallback callback)
        {
            lock (_gate)
            {
                var e = new Entry { cb = callback, interval = interval, repeat = repeat, stamp = _tick };
                if (_map.TryGetValue(callback, out var old)) _order.Remove(old);
                _map[callback] = e;
                _order.Add(e);
            }
        }

        public void AddUpdate(TimerCallback callback) { Add(0.001f, 0, callback); }

        public void Remove(TimerCallback callback)
        {
            lock (_gate)
            {
                if (_map.TryGetValue(callback, out var old))
                {
                    _map.Remove(callback);
                    _order.Remove(old);
                }
            }
        }

        internal void Update(float dt)
        {
            Entry[] list;
            lock (_gate)
            {
                _tick++;
                list = _order.ToArray();
            }
            foreach (var e in list)
            {
                lock (_gate)
                {
                    if (e.stamp == _tick || !_map.TryGetValue(e.cb, out var cur) || cur != e) continue;
                    e.elapsed += dt;
                    if (e.elapsed < e.interval) continue;
                    e.elapsed = e.elapsed - e.interval > e.interval ? 0 : e.elapsed - e.interval;
                    if (e.repeat > 0 && ++e.fired >= e.repeat)
                    {
                        _map.Remove(e.cb);
                        _order.Remove(e);
                    }
                }
                try { e.cb(null); }
                catch (Exception ex) { Debug.LogException(ex); }
            }
        }
    }

    public class GTweener
    {
        internal GObject target;
        Vector2 _from, _to;
        float _duration, _elapsed;
        GTweenCallback _onComplete;

        internal GTweener(GObject target, Vector2 to, float duration)
        {
            this.target = target;
            _from = target.scale;
            _to = to;
            _duration = duration;
            Loop.Ensure();
            Loop.Tweens.Add(this);
        }

        public GTweener OnComplete(GTweenCallback callback)
        {
            _onComplete = callback;
            return this;
        }

        internal void Step(float dt)
        {
            _elapsed += dt;
            float t = _duration <= 0 ? 1 : Math.Min(1, _elapsed / _duration);
            // Scale changes linearly here, while FairyGUI tweens ease with QuadOut unless another
            // ease is set.
            target.scale = new Vector2(_from.x + (_to.x - _from.x) * t, _from.y + (_to.y - _from.y) * t);
            if (t < 1) return;
            Loop.Tweens.Remove(this);
            try { _onComplete?.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    public class GObject
    {
        public string name = "";
        public object data;
        public bool enabled = true;
        public bool draggable;
        public int sourceHeight;
        internal GComponent _parent;
        internal GGroup group;
        internal string pkg, kind = "object", gearCtrl;
        internal string[] gearPages;
        internal bool disposed;
        internal LongPressGesture longPress;
        protected float _x, _y, _z, _width, _height;
        string _text, _icon;
        EventListener _onClick, _onTouchBegin, _onFocusIn;

        public GComponent parent => _parent;
        public bool visible { get; set; } = true;
        public Vector2 scale { get; set; } = new Vector2(1, 1);

        public virtual string text { get => _text; set => _text = value; }
        public virtual string icon { get => _icon; set => _icon = value; }

        public float x
        {
            get => _parent is GList l ? l.ItemPos(this, true) : _x;
            set => _x = value;
        }

        public float y
        {
            get => _parent is GList l ? l.ItemPos(this, false) : _y;
            set => _y = value;
        }

        public virtual float width { get => _width; set => _width = value; }
        public virtual float height { get => _height; set => _height = value; }

        public Vector3 position
        {
            get => new Vector3(x, y, _z);
            set { _x = value.x; _y = value.y; _z = value.z; }
        }

        public EventListener onClick => _onClick ??= new EventListener(this);
        public EventListener onTouchBegin => _onTouchBegin ??= new EventListener(this);
        public EventListener onFocusIn => _onFocusIn ??= new EventListener(this);
        internal EventListener clickIfAny => _onClick;
        internal EventListener touchIfAny => _onTouchBegin;
        internal EventListener focusIfAny => _onFocusIn;

        public GComponent asCom => this as GComponent;
        public GButton asButton => this as GButton;
        public GList asList => this as GList;
        public GTextField asTextField => this as GTextField;
        public GTextInput asTextInput => this as GTextInput;
        public GLoader asLoader => this as GLoader;
        public GImage asImage => this as GImage;
        public GGroup asGroup => this as GGroup;
        public GSlider asSlider => this as GSlider;
        public GProgressBar asProgress => this as GProgressBar;

        public void SetPosition(float xv, float yv, float zv) { _x = xv; _y = yv; _z = zv; }
        public void SetSize(float w, float h) { width = w; height = h; }
        public void SetScale(float sx, float sy) { scale = new Vector2(sx, sy); }
        /// <summary>
        /// The pivot is ignored in this stub, unlike FairyGUI, where it sets the point that scaling
        /// and rotation turn around.
        /// </summary>
        public void SetPivot(float px, float py) { }
        public void MakeFullScreen() { SetSize(GRoot.inst.width, GRoot.inst.height); }
        /// <summary>
        /// No relation is kept in this stub, unlike FairyGUI, where the object's size then follows
        /// changes to the target's size.
        /// </summary>
        public void AddRelation(GObject target, RelationType relationType) { }

        public void Center()
        {
            // Always centres within the root in this stub, while FairyGUI centres within the
            // parent when the object has one.
            var root = GRoot.inst;
            _x = (int)((root.width - width) / 2);
            _y = (int)((root.height - height) / 2);
        }

        public GTweener TweenScale(Vector2 endValue, float duration) { return new GTweener(this, endValue, duration); }

        public virtual void Dispose()
        {
            if (disposed) return;
            disposed = true;
            _parent?.RemoveChild(this);
            Loop.Tweens.RemoveAll(t => t.target == this);
        }

        // The gear attribute of the view: shown only on the named pages of an ancestor's controller.
        internal bool GearShown()
        {
            if (gearCtrl == null) return true;
            for (var p = _parent; p != null; p = p._parent)
            {
                var c = p.GetController(gearCtrl);
                if (c != null) return Array.IndexOf(gearPages, c.selectedPage) >= 0;
            }
            return true;
        }
    }

    public class Controller
    {
        public string name;
        internal readonly List<string> pages = new List<string>();
        int _index;

        internal Controller(string name, IEnumerable<string> pageNames)
        {
            this.name = name;
            pages.AddRange(pageNames);
        }

        public int selectedIndex
        {
            get => _index;
            set
            {
                if (value < -1 || value >= pages.Count) throw new ArgumentOutOfRangeException(nameof(selectedIndex), "Invalid selected index");
                _index = value;
            }
        }

        public string selectedPage
        {
            get => _index >= 0 && _index < pages.Count ? pages[_index] : null;
            set => SetSelectedPage(value);
        }

        public void SetSelectedPage(string value)
        {
            _index = Math.Max(0, pages.IndexOf(value));
        }
    }

    public class Transition
    {
        public string name;

        internal Transition(string name) { this.name = name; }

        // No timeline here: a transition plays from Play until Stop.
        public bool playing { get; private set; }

        public void Play() { playing = true; }
        public void Stop() { playing = false; }
    }

    public class GComponent : GObject
    {
        internal readonly List<GObject> Children = new List<GObject>();
        internal readonly List<Controller> Controllers = new List<Controller>();
        internal readonly List<Transition> Transitions = new List<Transition>();

        public GComponent() { kind = "component"; }

        public int numChildren => Children.Count;
        /// <summary>
        /// Plain components never scroll in this stub, while a FairyGUI component whose overflow is
        /// set to scroll has its own scroll pane.
        /// </summary>
        public virtual ScrollPane scrollPane => null;
        /// <summary>
        /// Equal to the full width in this stub, while FairyGUI takes away margins and uses the
        /// scroll pane's view size when there is one.
        /// </summary>
        public float viewWidth => width;

        public GObject AddChild(GObject child)
        {
            child._parent?.RemoveChild(child);
            Children.Add(child);
            child._parent = this;
            return child;
        }

        public GObject RemoveChild(GObject child)
        {
            if (Children.Remove(child)) child._parent = null;
            return child;
        }

        public GObject GetChild(string childName) => Children.Find(c => c.name == childName);

        public GObject GetChildAt(int index)
        {
            if (index < 0 || index >= Children.Count) throw new ArgumentOutOfRangeException(nameof(index), "Invalid child index");
            return Children[index];
        }

        public int GetChildIndex(GObject child) => Children.IndexOf(child);
        public Controller GetController(string ctrlName) => Controllers.Find(c => c.name == ctrlName);
        public Controller GetControllerAt(int index) => Controllers[index];
        public Transition GetTransition(string transName) => Transitions.Find(t => t.name == transName);

        protected virtual void OnUpdate() { }
        internal void CallUpdate() { OnUpdate(); }

        public override void Dispose()
        {
            if (disposed) return;
            foreach (var c in Children.ToArray())
                c.Dispose();
            base.Dispose();
        }
    }
}
