// Stand-in of FairyGUI (buttons, text, loaders, images, groups, bars, textures), written from the project's callers.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

namespace FairyGUI
{
    public class GButton : GComponent
    {
        internal string mode = "common", ctrlName, ctrlPage;
        internal bool changeStateOnClick = true;
        string _title, _icon;
        bool _selected;
        EventListener _onChanged;

        public GButton() { kind = "button"; }

        public EventListener onChanged => _onChanged ??= new EventListener(this);
        internal EventListener changedIfAny => _onChanged;

        public string title
        {
            get => _title;
            set
            {
                _title = value;
                var t = GetChild("title");
                if (t != null) t.text = value;
            }
        }

        public override string text { get => title; set => title = value; }

        public override string icon
        {
            get => _icon;
            set
            {
                _icon = value;
                var i = GetChild("icon");
                if (i != null) i.icon = value;
            }
        }

        // A radio button linked to a controller page (view attributes controller/page) is selected while that page is.
        public bool selected
        {
            get => RelatedController() is Controller c ? c.selectedPage == ctrlPage : _selected;
            set
            {
                if (RelatedController() is Controller c) { if (value) c.selectedPage = ctrlPage; }
                else _selected = value;
            }
        }

        internal Controller RelatedController()
        {
            if (ctrlName == null) return null;
            for (var p = parent; p != null; p = p.parent)
                if (p.GetController(ctrlName) is Controller c) return c;
            return null;
        }
    }

    public class GTextField : GObject
    {
        static readonly Regex Ubb = new Regex(@"\[/?(color|b|i|u|size|font|url|img)(=[^\]]*)?\]");
        string _text = "";
        bool _autoHeight = true;
        Dictionary<string, string> _vars;

        public GTextField() { kind = "text"; _width = 300; }

        public override string text { get => _text; set => _text = value ?? ""; }

        public GTextField SetVar(string varName, string value)
        {
            (_vars ??= new Dictionary<string, string>())[varName] = value;
            return this;
        }

        /// <summary>
        /// FlushVars does nothing in this stub, and shownText fills in the SetVar values each time
        /// it is read. FairyGUI's FlushVars instead writes the template variables into the
        /// displayed text.
        /// </summary>
        public void FlushVars() { }

        // What the field shows: template variables filled in, UBB tags dropped.
        internal string shownText
        {
            get
            {
                string s = _text;
                if (_vars != null)
                    foreach (var kv in _vars)
                        s = s.Replace("{" + kv.Key + "}", kv.Value);
                return Ubb.Replace(s, "");
            }
        }

        // Auto-size height: 30 px a line, wrapping at 24 px a character.
        public override float height
        {
            get
            {
                if (!_autoHeight) return base.height;
                int lines = 0, perLine = Math.Max(1, (int)(width / 24));
                foreach (var line in shownText.Split('\n'))
                    lines += Math.Max(1, (line.Length + perLine - 1) / perLine);
                return lines * 30;
            }
            set { _autoHeight = false; base.height = value; }
        }
    }

    public class GTextInput : GTextField
    {
        EventListener _onChanged;

        public GTextInput() { kind = "input"; }

        public EventListener onChanged => _onChanged ??= new EventListener(this);
    }

    public class GImage : GObject
    {
        public GImage() { kind = "image"; }

        public NTexture texture { get; set; }
    }

    public class GGroup : GObject
    {
        public GGroup() { kind = "group"; }
    }

    public class GLoader : GObject
    {
        string _url;
        NTexture _texture;
        bool _external;

        public GLoader() { kind = "loader"; }

        // ui:// shows the package item; any other non-empty url goes through LoadExternal.
        public string url
        {
            get => _url;
            set
            {
                if (_url == value) return;
                ClearContent();
                _url = value;
                if (!string.IsNullOrEmpty(value) && !value.StartsWith("ui://")) LoadExternal();
            }
        }

        public override string icon { get => url; set => url = value; }

        public NTexture texture
        {
            get => _texture;
            set
            {
                url = null;
                ClearContent();
                _texture = value;
            }
        }

        /// <summary>
        /// Every external url fails at once in this stub. FairyGUI's default LoadExternal first
        /// tries Resources.Load for a texture and calls onExternalLoadSuccess when it finds one.
        /// </summary>
        protected virtual void LoadExternal() { onExternalLoadFailed(); }
        protected virtual void FreeExternal(NTexture texture) { }

        public void onExternalLoadSuccess(NTexture texture)
        {
            ClearContent();
            _texture = texture;
            _external = true;
        }

        public void onExternalLoadFailed() { }

        void ClearContent()
        {
            if (_external && _texture != null) FreeExternal(_texture);
            _texture = null;
            _external = false;
        }

        public override void Dispose()
        {
            if (!disposed) ClearContent();
            base.Dispose();
        }
    }

    public class GProgressBar : GComponent
    {
        public GProgressBar() { kind = "progress"; }

        public double max { get; set; } = 100;
        public double value { get; set; }
    }

    public class GSlider : GComponent
    {
        EventListener _onChanged;

        public GSlider() { kind = "slider"; }

        public double max { get; set; } = 100;
        public double value { get; set; }
        public EventListener onChanged => _onChanged ??= new EventListener(this);
    }

    public class NTexture
    {
        public int refCount;
        Texture2D _texture;

        public NTexture(Texture2D texture) { _texture = texture; }

        public int width => _texture != null ? _texture.width : 0;
        public int height => _texture != null ? _texture.height : 0;

        public void Dispose() { _texture = null; }
    }

    public class NAudioClip
    {
        internal string name;
    }

    public class LongPressGesture
    {
        internal GObject host;
        public float trigger = 1.5f;
        public EventListener onAction;

        public LongPressGesture(GObject host)
        {
            this.host = host;
            host.longPress = this;
            onAction = new EventListener(this);
        }
    }
}
