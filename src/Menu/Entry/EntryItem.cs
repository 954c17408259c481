/*
 * A menu entry: the animation object shown for it, an optional index and an active flag, plus a
 * SelectMenu event. MenuEntryController raises that event through SelectMenuProc when the entry is
 * chosen.
 */
#region Using declarations
using System;
using RenroZo.Display;
using Microsoft.Xna.Framework;
#endregion

namespace RenroZo.Menu.Entry
{
    class EntryItem
    {
        #region 選択検知
        public delegate void SelectMenuEventHandler(EntryItem sender, PlayerIndex playerIndex);
        public event SelectMenuEventHandler SelectMenu;
        /// <summary>
        /// Returns true only when a handler is attached, so the controller locks the menu only for
        /// selections that were actually handled.
        /// </summary>
        internal bool SelectMenuProc(PlayerIndex playerIndex)
        {
            if (SelectMenu != null)
            {
                SelectMenu(this, playerIndex);
                return true;
            }
            return false;
        }
        #endregion

        public BitmapAnimationObj AnimationObj;
        public int Index;

        public bool IsActive;
        /// <summary>
        /// When true, a handled selection deactivates the whole controller.
        /// </summary>
        public bool IsSetActiveFlag = true;

        //************************************************************

        public EntryItem(BitmapAnimationObj animation_obj, bool is_active)
        {
            AnimationObj = animation_obj;
            IsActive = is_active;

            // -1 marks an entry built without an index.
            Index = -1;
        }
        public EntryItem(BitmapAnimationObj animation_obj, bool is_active, int? index)
        {
            AnimationObj = animation_obj;
            IsActive = is_active;

            // Passing null throws InvalidOperationException from Value.
            Index = index.Value;
        }
    }
}
