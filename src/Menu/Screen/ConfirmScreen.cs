/*
 * Shows a yes/no confirmation: a scroll image, a title line and two animated choices side by side.
 * Picking either choice records it in Selected and removes the screen. Cancel removes the screen
 * without setting Selected. Selected is public, so the outcome can be read after the screen
 * closes, and Init re-enables the choices, optionally with a new title, so the same instance can
 * be shown again.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using RenroZo.Data;
using RenroZo.Display;
using RenroZo.Menu.Entry;
namespace RenroZo.Menu.Screen
{
    /// <summary>
    /// はい・いいえ　確認メニューブクラス
    /// </summary>
    class ConfirmScreen : MenuScreenBase
    {
        public enum SelectedType
        {
            /// <summary>
            /// 未選択
            /// </summary>
            NoSelect,
            /// <summary>
            /// はいを選択
            /// </summary>
            Yes,
            /// <summary>
            /// いいえを選択
            /// </summary>
            No
        }

        /// <summary>
        /// 選択を格納する
        /// </summary>
        public SelectedType Selected;

        /// <summary>
        /// メニュー題名
        /// </summary>
        private StringDisplay _StringDisplay;

        public ConfirmScreen(string title)
            : base(2)
        {
            // Horizontal because the two choices sit side by side at x 500 and x 800.
            _Entry.Direction = MenuEntryController.DirectionType.Horizontal;

            // The counts match what this screen creates: one scroll image, one title string and
            // two animation objects. MotionList is 2, matching the two GetMotion calls. Every
            // other kind stays 0.
            var param = new QueueInitParameter();
            param.MotionList = 2;
            param.BitmapImageObj = 1;
            param.BitmapAnimationObj = 2;
            param.StringDisplay = 1;

            DB.CreateInstance(this, param, true, false, false);

            this.Add(DB.GetBitmapImageObj(DataManager.ImagesResource["/sys/h_scroll.png"],620, 600, 0, 1000, 0.0f));
            _StringDisplay = DB.GetStringDisplay(DataManager.Fonts.Fonts[FontDB.FontType_Confirm], title, -1, StringDisplay.Align.Top, new Vector2(0, 250), StringDisplay.Styles.None, Color.Black);
            this.Add(_StringDisplay);

            BitmapAnimationObj yes_motion_obj = DB.GetBitmapAnimationObj(DB.GetMotion("mot\\title\\yes"), 500, 0, 450, 1000, 1.0f, false);
            yes_motion_obj.FrameFactor = 0.5f;
            EntryItem yes_entry = new EntryItem(yes_motion_obj, true);
            yes_entry.SelectMenu += new EntryItem.SelectMenuEventHandler(yes_entry_SelectMenu);
            _Entry.AddEntry(yes_entry);

            BitmapAnimationObj no_motion_obj = DB.GetBitmapAnimationObj(DB.GetMotion("mot\\title\\no"), 800, 0, 450, 1000, 1.0f, false);
            no_motion_obj.FrameFactor = 0.5f;
            EntryItem no_entry = new EntryItem(no_motion_obj, true);
            no_entry.SelectMenu += new EntryItem.SelectMenuEventHandler(no_entry_SelectMenu);
            _Entry.AddEntry(no_entry);

        }

        /// <summary>
        /// This only reactivates the entry list; Selected keeps the value it last had.
        /// </summary>
        public void Init()
        {
            _Entry.IsActive = true;
        }

        /// <summary>
        /// Replaces the title with the same alignment and offset the constructor used, so the text
        /// lands in the same place.
        /// </summary>
        public void Init(string title)
        {
            _StringDisplay.SetText(title, StringDisplay.Align.Top, new Vector2(0, 250));
            _Entry.IsActive = true;
        }

        /// <summary>
        /// Both handlers remove the screen right after recording the choice, so the answer is fixed
        /// before the screen goes away.
        /// </summary>
        private void yes_entry_SelectMenu(EntryItem sender, PlayerIndex playerIndex)
        {
            Selected = SelectedType.Yes;
            MenuController.RemoveScreen(this, false, false);
        }
        private void no_entry_SelectMenu(EntryItem sender, PlayerIndex playerIndex)
        {
            Selected = SelectedType.No;
            MenuController.RemoveScreen(this, false, false);
        }
        /// <summary>
        /// The base call runs first, so the entry list handles movement and selection. Cancel then
        /// closes the screen, and Selected keeps its last value, which is NoSelect on a fresh
        /// instance.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);
            if (input.IsMenuCancel(null))
            {
                MenuController.RemoveScreen(this, false, false);
            }
        }
    }
}
