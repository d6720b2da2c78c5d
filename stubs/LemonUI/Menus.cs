// Replacement for LemonUI (namespace LemonUI.Menus), which no registry here serves: a small working
// menu written from the mod's calls. Up and down select an item, wrapping; left and right move a
// list item; accept activates an enabled item (a checkbox flips); cancel closes the menu. Menus draw
// through the game API's screen text.
using System;
using System.Collections.Generic;
using System.Drawing;
using GTA;
using GTA.UI;

namespace LemonUI.Menus
{
    public class NativeMenu
    {
        private readonly List<NativeItem> _items = new List<NativeItem>();
        private readonly string _title;
        private int _selected;

        public NativeMenu(string title, string subtitle)
        {
            _title = title;
            Subtitle = subtitle;
        }

        public string Subtitle { get; set; }
        public bool Visible { get; set; }

        public void Add(NativeItem item)
        {
            _items.Add(item);
        }

        /// <summary>
        /// Cancel only hides this menu; this menu keeps no parent to go back to, unlike LemonUI,
        /// where going back from a submenu opens its parent.
        /// </summary>
        internal void ProcessControls()
        {
            if (Game.IsControlJustPressed(Control.FrontendCancel))
            {
                Visible = false;
                return;
            }
            if (_items.Count == 0) return;
            if (Game.IsControlJustPressed(Control.FrontendUp)) _selected = (_selected + _items.Count - 1) % _items.Count;
            if (Game.IsControlJustPressed(Control.FrontendDown)) _selected = (_selected + 1) % _items.Count;
            // Disabled items can be selected but not used.
            NativeItem item = _items[_selected];
            if (!item.Enabled) return;
            if (Game.IsControlJustPressed(Control.FrontendLeft)) item.Step(-1);
            if (Game.IsControlJustPressed(Control.FrontendRight)) item.Step(1);
            if (Game.IsControlJustPressed(Control.FrontendAccept)) item.Accept();
        }

        /// <summary>
        /// Draws plain screen text only, 24 units apart from y 40: title, subtitle, each item with
        /// "&gt; " marking the selected one, then the selected item's description; LemonUI draws a
        /// banner, item backgrounds and textures instead.
        /// </summary>
        internal void Draw()
        {
            float y = 40f;
            Line(_title, ref y);
            Line(Subtitle, ref y);
            for (int i = 0; i < _items.Count; i++) Line((i == _selected ? "> " : "  ") + _items[i].Text, ref y);
            if (_selected < _items.Count && !string.IsNullOrEmpty(_items[_selected].Description)) Line(_items[_selected].Description, ref y);
        }

        private static void Line(string text, ref float y)
        {
            new TextElement(text, new PointF(60f, y), 0.35f, Color.White, GTA.UI.Font.ChaletLondon, Alignment.Left).Draw();
            y += 24f;
        }
    }

    public class NativeItem
    {
        public NativeItem(string title)
        {
            Title = title;
            Enabled = true;
        }

        public string Title { get; set; }
        public string Description { get; set; }
        public bool Enabled { get; set; }
        public event EventHandler Activated;

        internal virtual string Text { get { return Title; } }

        internal virtual void Accept()
        {
            if (Activated != null) Activated(this, EventArgs.Empty);
        }

        internal virtual void Step(int direction)
        {
        }
    }

    public class NativeCheckboxItem : NativeItem
    {
        private bool _checked;

        public NativeCheckboxItem(string title, bool check) : base(title)
        {
            _checked = check;
        }

        public event EventHandler CheckboxChanged;

        public bool Checked
        {
            get { return _checked; }
            set
            {
                if (_checked == value) return;
                _checked = value;
                if (CheckboxChanged != null) CheckboxChanged(this, EventArgs.Empty);
            }
        }

        internal override string Text { get { return (_checked ? "[x] " : "[ ] ") + Title; } }

        internal override void Accept()
        {
            Checked = !Checked;
            base.Accept();
        }
    }

    public class NativeListItem<T> : NativeItem
    {
        public NativeListItem(string title, params T[] items) : base(title)
        {
            Items = new List<T>(items);
        }

        public List<T> Items { get; set; }
        // Set from code without raising ItemChanged.
        public int SelectedIndex { get; set; }
        public T SelectedItem { get { return SelectedIndex >= 0 && SelectedIndex < Items.Count ? Items[SelectedIndex] : default(T); } }
        public event EventHandler ItemChanged;

        internal override string Text { get { return Title + " < " + SelectedItem + " >"; } }

        internal override void Step(int direction)
        {
            if (Items.Count < 2) return;
            SelectedIndex = ((SelectedIndex + direction) % Items.Count + Items.Count) % Items.Count;
            if (ItemChanged != null) ItemChanged(this, EventArgs.Empty);
        }
    }
}
