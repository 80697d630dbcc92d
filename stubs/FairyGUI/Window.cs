// Stand-in of FairyGUI (Window, GRoot, Stage, UIPanel), written from the project's callers.
using UnityEngine;

namespace FairyGUI
{
    public class Window : GComponent
    {
        GComponent _contentPane;
        bool _inited;
        internal bool hiding;
        public bool modal;

        public Window()
        {
            kind = "window";
            name = GetType().Name;
        }

        public GComponent contentPane
        {
            get => _contentPane;
            set
            {
                if (_contentPane == value) return;
                if (_contentPane != null) RemoveChild(_contentPane);
                _contentPane = value;
                if (value == null) return;
                AddChild(value);
                if (width == 0 && height == 0) SetSize(value.width, value.height);
            }
        }

        public bool isShowing => parent != null;

        public void Show() { GRoot.inst.ShowWindow(this); }
        public void Hide()
        {
            if (!isShowing) return;
            hiding = true;
            DoHideAnimation();
        }
        public void HideImmediately() { GRoot.inst.HideWindowImmediately(this); }
        public void BringToFront() { GRoot.inst.BringToFront(this); }

        protected virtual void OnInit() { }
        protected virtual void OnShown() { }
        protected virtual void OnHide() { }
        protected virtual void DoShowAnimation() { OnShown(); }
        protected virtual void DoHideAnimation() { HideImmediately(); }

        // Called by GRoot when the window is added: initialise on the first show, then animate in.
        internal void Added()
        {
            hiding = false;
            if (!_inited)
            {
                _inited = true;
                OnInit();
            }
            DoShowAnimation();
        }

        internal void Removed() { OnHide(); }

        public override void Dispose()
        {
            if (disposed) return;
            if (isShowing) HideImmediately();
            base.Dispose();
        }
    }

    public class GRoot : GComponent
    {
        static readonly object Gate = new object();
        internal static GRoot Current;

        public float soundVolume = 1;

        GRoot()
        {
            kind = "root";
            name = "GRoot";
            // The size is fixed at 750 by 1334 here. FairyGUI sizes GRoot from the screen and its
            // content scale.
            SetSize(750, 1334);
        }

        public static GRoot inst
        {
            get
            {
                lock (Gate)
                {
                    if (Current == null)
                    {
                        Current = new GRoot();
                        _ = Stage.inst;
                    }
                }
                Loop.Ensure();
                return Current;
            }
        }

        // Windows are shown on the main thread: a call from a worker thread is posted to the next frame.
        public void ShowWindow(Window win)
        {
            // FairyGUI itself has no hand-off to the main thread like this one, here or in
            // HideWindowImmediately.
            if (Loop.OffMainThread)
            {
                PlayerLoop.Post(() => ShowWindow(win));
                return;
            }
            if (win.disposed) return;
            if (win.parent == this)
            {
                BringToFront(win);
                return;
            }
            AddChild(win);
            win.Added();
        }

        public void HideWindowImmediately(Window win)
        {
            if (Loop.OffMainThread)
            {
                PlayerLoop.Post(() => HideWindowImmediately(win));
                return;
            }
            if (win.parent != this) return;
            RemoveChild(win);
            win.Removed();
        }

        public void BringToFront(Window win)
        {
            if (win.parent != this) return;
            Children.Remove(win);
            Children.Add(win);
        }
    }

    public class Stage
    {
        internal static Stage Current;

        public EventListener onKeyDown;

        Stage()
        {
            onKeyDown = new EventListener(this);
            var camera = GameObject.Find("Stage Camera");
            if (camera == null) camera = new GameObject("Stage Camera");
            if (camera.GetComponent<Camera>() == null) camera.AddComponent<Camera>();
        }

        public static Stage inst
        {
            get
            {
                if (Current == null) Current = new Stage();
                Loop.Ensure();
                return Current;
            }
        }
    }

    // The demo scenes' panel: the host sets packageName/componentName; the view is built on Start or first use of ui.
    public class UIPanel : MonoBehaviour
    {
        public string packageName;
        public string componentName;
        GComponent _ui;

        public GComponent ui
        {
            get
            {
                if (_ui == null && !string.IsNullOrEmpty(componentName))
                {
                    if (UIPackage.GetByName(packageName) == null) UIPackage.AddPackage("UI/" + packageName);
                    _ui = UIPackage.CreateObject(packageName, componentName).asCom;
                    // The view becomes a child of GRoot here, so UIHost.Find and Dump list it as a
                    // top-level entry. FairyGUI's UIPanel adds it to a container of its own on the
                    // game object instead.
                    GRoot.inst.AddChild(_ui);
                }
                return _ui;
            }
        }

        void Start() { _ = ui; }

        void OnDestroy() { _ui?.Dispose(); }
    }
}
