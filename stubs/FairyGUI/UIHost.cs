// Stand-in of FairyGUI: the host's finger and eyes (find, tap, type, text dump), written for the project's start and tests.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace FairyGUI
{
    public static class UIHost
    {
        // Lines the host adds at the end of Dump (e.g. the on-screen log).
        public static Func<IEnumerable<string>> ExtraLines;
        static GObject _lastClick;
        static float _lastClickTime;

        internal static void Clear()
        {
            _lastClick = null;
        }

        // "Panel_LoginPage/BtnLogin": a showing window (package, contentPane or window name; top-most first),
        // then child names; a number under a list is an item index.
        public static GObject Find(string path)
        {
            var parts = path.Trim('/').Split('/');
            var root = GRoot.inst;
            for (int i = root.numChildren - 1; i >= 0; i--)
            {
                var top = root.GetChildAt(i);
                GObject cur = top is Window w ? w.contentPane : top;
                if (cur == null || !(top.name == parts[0] || cur.name == parts[0] || cur.pkg == parts[0])) continue;
                for (int k = 1; k < parts.Length && cur != null; k++)
                {
                    if (cur is GList l && int.TryParse(parts[k], out int index))
                        cur = index >= 0 && index < l.numChildren ? l.GetChildAt(index) : null;
                    else
                        cur = (cur as GComponent)?.GetChild(parts[k]);
                }
                if (cur != null) return cur;
            }
            return null;
        }

        // What a tap does: touch begin, focus for inputs, check/radio state, then onClick bubbling up the
        // display list, with a list's onClickItem when the tap passes through one of its items.
        // Throws for an object that is hidden or behind a modal window; a disabled one ignores the tap.
        public static void Click(GObject obj)
        {
            Tap(obj);
            var ev = new InputEvent { isDoubleClick = obj == _lastClick && Time.time - _lastClickTime < 0.5f };
            _lastClick = obj;
            _lastClickTime = Time.time;
            if (!Enabled(obj)) return;
            if (obj is GButton b && b.changeStateOnClick)
            {
                bool was = b.selected;
                if (b.mode == "check") b.selected = !was;
                else if (b.mode == "radio") b.selected = true;
                if (b.selected != was) b.changedIfAny?.Call(new EventContext { inputEvent = ev });
            }
            for (var o = obj; o != null; o = o.parent)
            {
                o.clickIfAny?.Call(new EventContext { inputEvent = ev });
                if (o.parent is GList list) list.clickItemIfAny?.Call(new EventContext { data = o, inputEvent = ev });
            }
        }

        // A finger drags the list past its top (down: the header stretches past its height) or its end, then lets go.
        public static void Pull(GList list, bool down)
        {
            Tap(list);
            var pane = list.scrollPane;
            if (!down)
            {
                pane.onPullUpRelease.Call();
                return;
            }
            if (pane.header != null) pane.header.height = pane.header.sourceHeight + 1;
            pane.onPullDownRelease.Call();
        }

        // A finger held on the control for the given game seconds; a long-press gesture on it fires once the hold
        // passes its trigger.
        public static void Press(GObject obj, float seconds)
        {
            Tap(obj);
            var gesture = obj.longPress;
            if (gesture == null || seconds < gesture.trigger || !Enabled(obj))
            {
                PlayerLoop.Run(seconds);
                return;
            }
            PlayerLoop.Run(gesture.trigger);
            gesture.onAction.Call();
            PlayerLoop.Run(seconds - gesture.trigger);
        }

        // Focus the input, set its text as the user typed it, then onChanged.
        public static void Type(GObject obj, string text)
        {
            var input = obj as GTextInput ?? throw new InvalidOperationException(PathOf(obj) + " is not a text input");
            Tap(input);
            if (!Enabled(input)) return;
            input.text = text;
            input.onChanged.Call();
        }

        static void Tap(GObject obj)
        {
            if (obj == null) throw new ArgumentNullException(nameof(obj));
            if (!OnScreen(obj)) throw new InvalidOperationException(PathOf(obj) + " is not on screen");
            var top = obj;
            while (top.parent != GRoot.Current) top = top.parent;
            var root = GRoot.Current;
            for (int i = root.GetChildIndex(top) + 1; i < root.numChildren; i++)
                if (root.GetChildAt(i) is Window w && w.modal && !w.hiding)
                    throw new InvalidOperationException(PathOf(obj) + " is behind the modal window " + w.name);
            if (!Enabled(obj)) return;
            for (var o = obj; o != null; o = o.parent)
                o.touchIfAny?.Call(new EventContext());
            if (obj is GTextInput) obj.focusIfAny?.Call(new EventContext());
        }

        static bool Enabled(GObject obj)
        {
            for (var o = obj; o != null; o = o.parent)
                if (!o.enabled) return false;
            return true;
        }

        static bool Shown(GObject o)
        {
            if (!o.visible || !o.GearShown()) return false;
            for (var g = o.group; g != null; g = g.group)
                if (!g.visible || !g.GearShown()) return false;
            return true;
        }

        static bool OnScreen(GObject obj)
        {
            for (var o = obj; o != null; o = o.parent)
            {
                if (o == GRoot.Current) return true;
                if (!Shown(o)) return false;
            }
            return false;
        }

        static string PathOf(GObject obj)
        {
            var parts = new List<string>();
            for (var o = obj; o != null && o != GRoot.Current; o = o.parent)
                parts.Insert(0, o.parent is GList l ? l.GetChildIndex(o).ToString() : o.name);
            return string.Join("/", parts);
        }

        // The showing windows (and panels) top-down, each with its visible children: kind, name, text.
        public static string Dump()
        {
            var sb = new StringBuilder();
            var root = GRoot.inst;
            for (int i = root.numChildren - 1; i >= 0; i--)
            {
                var top = root.GetChildAt(i);
                if (!top.visible) continue;
                var content = top is Window w ? w.contentPane : top as GComponent;
                sb.Append("== ").Append(top.name);
                if (content != null && content != top) sb.Append(" (").Append(content.pkg).Append('/').Append(content.name).Append(')');
                else if (content != null) sb.Append(" (").Append(content.pkg).Append(')');
                if (top is Window mw && mw.modal) sb.Append(" modal");
                sb.Append('\n');
                if (content != null) DumpChildren(sb, content, null, 1);
            }
            if (ExtraLines != null)
                foreach (var line in ExtraLines())
                    sb.Append(line).Append('\n');
            return sb.ToString();
        }

        static void DumpChildren(StringBuilder sb, GComponent com, GGroup grp, int depth)
        {
            string pad = new string(' ', depth * 2);
            if (grp == null)
                foreach (var c in com.Controllers)
                    sb.Append(pad).Append("controller ").Append(c.name).Append(" = ").Append(c.selectedPage).Append('\n');
            var list = com as GList;
            foreach (var o in com.Children)
            {
                if (o.group != grp || !o.visible || !o.GearShown()) continue;
                if (com is GButton && o.name == "title" && o.text == ((GButton)com).title) continue;
                sb.Append(pad).Append(o.kind).Append(' ').Append(list != null ? "[" + list.GetChildIndex(o) + "]" : o.name);
                Describe(sb, o);
                sb.Append('\n');
                if (o is GGroup g) DumpChildren(sb, com, g, depth + 1);
                else if (o is GComponent child && !(o is GList l && l.numChildren == 0)) DumpChildren(sb, child, null, depth + 1);
            }
        }

        static void Describe(StringBuilder sb, GObject o)
        {
            string text = o is GTextField t ? t.shownText : o is GButton b ? b.title : null;
            if (!string.IsNullOrEmpty(text)) sb.Append(" \"").Append(text.Replace("\n", "\\n")).Append('"');
            if (o is GButton bt && bt.mode != "common") sb.Append(bt.selected ? " [x]" : " [ ]");
            if (o is GLoader ld && !string.IsNullOrEmpty(ld.url)) sb.Append(" url=").Append(ld.url);
            if (o is GButton ib && !string.IsNullOrEmpty(ib.icon) && ib.GetChild("icon") == null) sb.Append(" icon=").Append(ib.icon);
            var tex = (o as GLoader)?.texture ?? (o as GImage)?.texture;
            if (tex != null) sb.Append(" texture ").Append(tex.width).Append('x').Append(tex.height);
            if (o is GProgressBar p) sb.Append(' ').Append(p.value.ToString("0.##", CultureInfo.InvariantCulture)).Append('/').Append(p.max.ToString(CultureInfo.InvariantCulture));
            if (o is GSlider s) sb.Append(' ').Append(s.value.ToString("0.##", CultureInfo.InvariantCulture)).Append('/').Append(s.max.ToString(CultureInfo.InvariantCulture));
            if (o is GList l) sb.Append(" (").Append(l.numChildren).Append(" items)");
            if (o is GList hl && hl.scrollPane.headerLock > 0) sb.Append(" header ").Append(hl.scrollPane.header.GetController("c1")?.selectedPage);
            if (o is GList fl && fl.scrollPane.footerLock > 0) sb.Append(" footer ").Append(fl.scrollPane.footer.GetController("c1")?.selectedPage);
            if (o.scale.x != 1 || o.scale.y != 1) sb.Append(" scale ").Append(o.scale);
            if (!o.enabled) sb.Append(" (disabled)");
        }
    }
}
