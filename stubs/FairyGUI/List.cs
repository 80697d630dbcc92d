// Stand-in of FairyGUI (GList, ScrollPane), written from the project's callers.
using System;
using System.Collections.Generic;

namespace FairyGUI
{
    // There is no renderer, so every item exists: a virtual (or loop) list renders every index whenever numItems is set.
    public class GList : GComponent
    {
        public ListItemRenderer itemRenderer;
        internal string defaultItem;
        internal bool row;
        internal float gap = 10;
        internal int scrollIndex;
        bool _virtual, _loop;
        readonly List<GObject> _pool = new List<GObject>();
        EventListener _onClickItem;
        ScrollPane _scrollPane;

        public GList() { kind = "list"; }

        public EventListener onClickItem => _onClickItem ??= new EventListener(this);
        internal EventListener clickItemIfAny => _onClickItem;
        public override ScrollPane scrollPane => _scrollPane ??= new ScrollPane(this);

        public void SetVirtual() { _virtual = true; }
        public void SetVirtualAndLoop() { _virtual = _loop = true; }

        // Every item has its own child here (no recycling), so a child's index is its item's index.
        public int ChildIndexToItemIndex(int index) => index;

        public int numItems
        {
            get => numChildren;
            set
            {
                if (_virtual && itemRenderer == null) throw new Exception("FairyGUI: Set itemRenderer first!");
                while (numChildren > value)
                {
                    var last = Children[numChildren - 1];
                    RemoveChild(last);
                    _pool.Add(last);
                }
                while (numChildren < value)
                    AddChild(AddItemFromPool());
                if (itemRenderer != null)
                    for (int i = 0; i < value; i++)
                        itemRenderer(i, Children[i]);
                scrollIndex = Math.Max(0, Math.Min(scrollIndex, value - 1));
            }
        }

        internal GObject AddItemFromPool()
        {
            GObject item;
            if (_pool.Count > 0)
            {
                item = _pool[_pool.Count - 1];
                _pool.RemoveAt(_pool.Count - 1);
            }
            else
            {
                item = UIPackage.CreateObjectFromURL(defaultItem);
                if (item == null) throw new Exception("FairyGUI: list " + name + " has no default item");
            }
            if (item is GButton b) b.changeStateOnClick = false;
            return item;
        }

        public int GetFirstChildInView() => numChildren == 0 ? -1 : scrollIndex;

        /// <summary>
        /// The ani flag is ignored in this stub, while FairyGUI animates the scroll when it is
        /// true.
        /// </summary>
        public void ScrollToView(int index, bool ani = false)
        {
            if (_loop && numChildren > 0) index %= numChildren;
            if (numChildren == 0) return;
            if (index < 0 || index >= numChildren) throw new ArgumentOutOfRangeException(nameof(index), "Invalid child index");
            scrollIndex = index;
            scrollPane.onScroll.Call();
        }

        // Items are laid out in a column (or a row with layout="row"), gap pixels apart.
        internal float ItemPos(GObject item, bool horizontal)
        {
            if (horizontal != row) return 0;
            float p = 0;
            foreach (var c in Children)
            {
                if (c == item) break;
                p += (row ? c.width : c.height) + gap;
            }
            return p;
        }
    }

    public class ScrollPane
    {
        readonly GList _owner;
        internal string headerUrl, footerUrl;
        internal int headerLock, footerLock;
        GComponent _header, _footer;

        internal ScrollPane(GList owner)
        {
            _owner = owner;
            onScroll = new EventListener(this);
            onPullDownRelease = new EventListener(this);
            onPullUpRelease = new EventListener(this);
        }

        public EventListener onScroll { get; }
        public EventListener onPullDownRelease { get; }
        public EventListener onPullUpRelease { get; }

        // Created on first use, so an extension registered after the view was built still applies.
        public GComponent header => _header ??= UIPackage.CreateObjectFromURL(headerUrl) as GComponent;
        public GComponent footer => _footer ??= UIPackage.CreateObjectFromURL(footerUrl) as GComponent;

        // Horizontal position that centres the current item in the view.
        public float posX
        {
            get
            {
                if (!_owner.row || _owner.numChildren == 0) return 0;
                var item = _owner.GetChildAt(_owner.scrollIndex);
                return item.x + item.width / 2 - _owner.viewWidth / 2;
            }
        }

        public float posY
        {
            get => _owner.row || _owner.numChildren == 0 ? 0 : _owner.GetChildAt(_owner.scrollIndex).y;
            // Snaps to the last item starting at or above the value, unlike FairyGUI, where any
            // offset can be set and the content moves by exactly that much.
            set
            {
                int i = 0;
                if (!_owner.row)
                    while (i < _owner.numChildren - 1 && _owner.GetChildAt(i + 1).y <= value) i++;
                _owner.scrollIndex = i;
                onScroll.Call();
            }
        }

        public void ScrollTop() { posY = 0; }
        /// <summary>
        /// Locking only stores the size in this stub, while FairyGUI keeps the header or footer
        /// shown at that size and shifts the content.
        /// </summary>
        public void LockHeader(int size) { headerLock = size; }
        public void LockFooter(int size) { footerLock = size; }
    }
}
