// Replacement for LemonUI (namespace LemonUI), which no registry here serves: written from the mod's
// calls. The pool hands each frame's menu controls to the open menus and draws them.
using System.Collections.Generic;
using LemonUI.Menus;

namespace LemonUI
{
    public class ObjectPool
    {
        private readonly List<NativeMenu> _menus = new List<NativeMenu>();

        public void Add(NativeMenu menu)
        {
            _menus.Add(menu);
        }

        public void Process()
        {
            // Input goes only to the menus open when the frame began, so a menu opened by this
            // frame's accept does not take the same press.
            List<NativeMenu> open = _menus.FindAll(m => m.Visible);
            foreach (NativeMenu menu in open) menu.ProcessControls();
            foreach (NativeMenu menu in _menus)
            {
                if (menu.Visible) menu.Draw();
            }
        }
    }
}
