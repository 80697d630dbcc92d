// Stand-in of FairyGUI (UIPackage reading the project's view files, UIObjectFactory, UIConfig), written from the project's callers.
/* View file <Application.dataPath>/Resources/UI/<Package>.xml, added by UIPackage.AddPackage("UI/<Package>"):
   <package name="P" [dependencies="Q,R": packages added with it]> <component name="C" [extends="button|label|progress|slider"]> children </component>
     <image name=".."/> <sound name=".."/> </package>
   Children, in display order: controller (name, pages="a,b,c", selected="b"), transition (name),
   button (title, icon, mode="check|radio", selected="true", controller="Ctrl" page="p": radio linked to a page),
   text (text, may hold {var} templates), input (text), group (members nested inside; they hide with it),
   list (item="Comp" | ui://Pkg/Comp, header=, footer=, layout="row", gap; nested elements are authored items,
   <item title=".."/> = one default item), loader (url), image, progress / slider (max, value),
   component (nested children). Any child: name, visible="false", x, y, width, height,
   src="Comp" | "ui://Pkg/Comp" (an instance of that component: its extends decides the kind; nested elements add children),
   gear="Ctrl:page1,page2" (on screen only while that controller of an ancestor shows one of those pages).
   Default sizes: component 750x1334, button 200x60, text 300 wide with height following the text, input 300x60,
   loader 200x200, image 100x100, list 750x1000, progress/slider 300x20. */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Linq;
using UnityEngine;

namespace FairyGUI
{
    public class UIPackage
    {
        static readonly Dictionary<string, UIPackage> Packages = new Dictionary<string, UIPackage>();
        readonly Dictionary<string, XElement> _items = new Dictionary<string, XElement>();
        readonly Dictionary<string, NAudioClip> _sounds = new Dictionary<string, NAudioClip>();

        public string name { get; private set; }

        public static UIPackage AddPackage(string assetPath)
        {
            var root = XDocument.Load(Path.Combine(Application.dataPath, "Resources", assetPath + ".xml")).Root;
            string pkgName = (string)root.Attribute("name") ?? Path.GetFileName(assetPath);
            lock (Packages)
            {
                if (Packages.TryGetValue(pkgName, out var existing)) return existing;
                var pkg = new UIPackage { name = pkgName };
                foreach (var e in root.Elements())
                    pkg._items[(string)e.Attribute("name") ?? ""] = e;
                Packages[pkgName] = pkg;
                // Packages whose components this one's code creates are loaded with it.
                foreach (var dep in ((string)root.Attribute("dependencies") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
                    AddPackage(Path.Combine(Path.GetDirectoryName(assetPath) ?? "", dep));
                return pkg;
            }
        }

        internal static UIPackage GetByName(string pkgName)
        {
            lock (Packages) return Packages.TryGetValue(pkgName ?? "", out var p) ? p : null;
        }

        internal static void Clear() { lock (Packages) Packages.Clear(); }

        public static GObject CreateObject(string pkgName, string resName)
        {
            var pkg = GetByName(pkgName);
            if (pkg == null)
            {
                Debug.LogError("FairyGUI: package not found - " + pkgName);
                return null;
            }
            return pkg.Build(resName);
        }

        // "ui://Package/Item" -> package name and item name.
        static bool SplitUrl(string url, out string pkgName, out string res)
        {
            int slash = url != null && url.StartsWith("ui://") ? url.IndexOf('/', 5) : -1;
            pkgName = slash > 0 ? url.Substring(5, slash - 5) : null;
            res = slash > 0 ? url.Substring(slash + 1) : null;
            return slash > 0;
        }

        internal static GObject CreateObjectFromURL(string url)
        {
            return SplitUrl(url, out var pkgName, out var res) ? CreateObject(pkgName, res) : null;
        }

        public static object GetItemAssetByURL(string url)
        {
            var pkg = SplitUrl(url, out var pkgName, out var res) ? GetByName(pkgName) : null;
            // Only sound items give an asset in this stub, while FairyGUI also returns the assets
            // of other item types, such as images.
            if (pkg == null || !pkg._items.TryGetValue(res, out var e) || e.Name.LocalName != "sound") return null;
            lock (pkg._sounds)
            {
                if (!pkg._sounds.TryGetValue(res, out var clip)) pkg._sounds[res] = clip = new NAudioClip { name = res };
                return clip;
            }
        }

        string Url(string v) => v.StartsWith("ui://") ? v : "ui://" + name + "/" + v;

        GObject Build(string resName)
        {
            if (!_items.TryGetValue(resName, out var def) || def.Name.LocalName != "component")
            {
                Debug.LogError("FairyGUI: resource not found - " + resName + " in " + name);
                return null;
            }
            string ext = (string)def.Attribute("extends");
            GComponent obj;
            if (UIObjectFactory.ItemExtensions.TryGetValue(Url(resName), out var type)) obj = (GComponent)Activator.CreateInstance(type);
            else if (ext == "button" || ext == "label") obj = new GButton();
            else if (ext == "progress") obj = new GProgressBar();
            else if (ext == "slider") obj = new GSlider();
            else obj = new GComponent();
            obj.SetSize(750, 1334);
            obj.pkg = name;
            Apply(obj, def);
            Fill(obj, def, null);
            Push(obj);
            obj.sourceHeight = (int)obj.height;
            return obj;
        }

        void Fill(GComponent owner, XElement e, GGroup grp)
        {
            foreach (var ch in e.Elements())
            {
                string kind = ch.Name.LocalName, n = (string)ch.Attribute("name") ?? "";
                if (kind == "controller")
                {
                    var c = new Controller(n, ((string)ch.Attribute("pages") ?? "").Split(','));
                    if (ch.Attribute("selected") != null) c.SetSelectedPage((string)ch.Attribute("selected"));
                    owner.Controllers.Add(c);
                    continue;
                }
                if (kind == "transition")
                {
                    owner.Transitions.Add(new Transition(n));
                    continue;
                }
                var o = Make(ch, kind, owner);
                o.group = grp;
                Apply(o, ch);
                owner.AddChild(o);
                if (owner is GList && o is GButton ib) ib.changeStateOnClick = false;
                if (o is GGroup g) Fill(owner, ch, g);
                else if (o is GComponent com) Fill(com, ch, null);
                Push(o);
            }
        }

        // A button's title and icon go to its "title" and "icon" children once they exist.
        static void Push(GObject o)
        {
            if (!(o is GButton b)) return;
            if (b.title != null) b.title = b.title;
            if (b.icon != null) b.icon = b.icon;
        }

        GObject Make(XElement ch, string kind, GComponent owner)
        {
            string src = (string)ch.Attribute("src");
            if (src != null)
                return CreateObjectFromURL(Url(src)) ?? throw new FormatException("FairyGUI: no component " + src + " for " + name);
            GObject o;
            switch (kind)
            {
                case "button": o = new GButton(); o.SetSize(200, 60); break;
                case "text": o = new GTextField(); break;
                case "input": o = new GTextInput(); o.SetSize(300, 60); break;
                case "group": o = new GGroup(); break;
                case "list": o = new GList(); o.SetSize(750, 1000); break;
                case "loader": o = UIObjectFactory.NewLoader(); o.SetSize(200, 200); break;
                case "image": o = new GImage(); o.SetSize(100, 100); break;
                case "progress": o = new GProgressBar(); o.SetSize(300, 20); break;
                case "slider": o = new GSlider(); o.SetSize(300, 20); break;
                case "component": o = new GComponent(); o.SetSize(750, 1334); break;
                case "item": return ((GList)owner).AddItemFromPool();
                default: throw new FormatException("FairyGUI: unknown element <" + kind + "> in " + name);
            }
            o.pkg = name;
            return o;
        }

        void Apply(GObject o, XElement e)
        {
            foreach (var a in e.Attributes())
            {
                string v = a.Value;
                switch (a.Name.LocalName)
                {
                    case "name": o.name = v; break;
                    case "x": o.x = F(v); break;
                    case "y": o.y = F(v); break;
                    case "width": o.width = F(v); break;
                    case "height": o.height = F(v); break;
                    case "visible": o.visible = v != "false"; break;
                    case "text": case "title": o.text = v; break;
                    case "icon": case "url": o.icon = v; break;
                    case "gear":
                        int colon = v.IndexOf(':');
                        o.gearCtrl = v.Substring(0, colon);
                        o.gearPages = v.Substring(colon + 1).Split(',');
                        break;
                }
                if (o is GButton b)
                {
                    if (a.Name == "mode") b.mode = v;
                    else if (a.Name == "selected") b.selected = v == "true";
                    else if (a.Name == "controller") b.ctrlName = v;
                    else if (a.Name == "page") b.ctrlPage = v;
                }
                else if (o is GProgressBar p)
                {
                    if (a.Name == "max") p.max = F(v);
                    else if (a.Name == "value") p.value = F(v);
                }
                else if (o is GSlider s)
                {
                    if (a.Name == "max") s.max = F(v);
                    else if (a.Name == "value") s.value = F(v);
                }
                else if (o is GList l)
                {
                    if (a.Name == "item") l.defaultItem = Url(v);
                    else if (a.Name == "header") l.scrollPane.headerUrl = Url(v);
                    else if (a.Name == "footer") l.scrollPane.footerUrl = Url(v);
                    else if (a.Name == "layout") l.row = v == "row";
                    else if (a.Name == "gap") l.gap = F(v);
                }
            }
        }

        static float F(string v) => float.Parse(v, CultureInfo.InvariantCulture);
    }

    public static class UIObjectFactory
    {
        internal static readonly Dictionary<string, Type> ItemExtensions = new Dictionary<string, Type>();
        static Type _loaderType;

        public static void SetPackageItemExtension(string url, Type type) { ItemExtensions[url] = type; }
        public static void SetLoaderExtension(Type type) { _loaderType = type; }

        internal static GLoader NewLoader() => _loaderType != null ? (GLoader)Activator.CreateInstance(_loaderType) : new GLoader();

        internal static void Clear()
        {
            ItemExtensions.Clear();
            _loaderType = null;
        }
    }

    public static class UIConfig
    {
        public static NAudioClip buttonSound;
    }
}
