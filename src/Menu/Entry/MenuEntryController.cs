/*
 * Runs a menu of entries shown on a BitmapScreen. Active entries are packed from the front of a
 * fixed-size array that holds _EntryCount entries, and the selection is an index into it. Inactive
 * entries stay on screen in the Ded_Left pose in a separate list and can never be selected. The
 * selection is shown through animations: every active entry plays Idle_Left and the selected one
 * plays Idle_Right. HandleInput moves the selection with wrap-around and fires the chosen entry; a
 * handled choice can lock the controller until Clear.
 */
#region Using declarations
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using RenroZo;
using RenroZo.Animation;
using RenroZo.Core;
using RenroZo.Data;
using RenroZo.Display;
using RenroZo.Menu.Screen;
using RenroZo.Sound;
#endregion

namespace RenroZo.Menu.Entry
{
    /// <summary>
    /// メニューガイドクラス
    /// </summary>
    class MenuEntryController
    {
        /// <summary>
        /// 方向指定タイプ
        /// </summary>
        public enum DirectionType
        { 
            Vertical,   // 垂直
            Horizontal  // 水平
        };

        /// <summary>
        /// Kept without gaps from slot 0, so slots 0 to _EntryCount minus 1 are the selectable
        /// entries.
        /// </summary>
        private EntryItem[] _Entries;       // エントリーアイテムリスト
        private int _EntryCount;            // エントリー数
        private int _SelectedIndex;         // 選択箇所
        private List<EntryItem> _InactiveEntries = new List<EntryItem>(); // 無効なエントリー

        public DirectionType Direction;     // 方向指定

        public bool IsActive;               // 有効化

        public BitmapScreen BitmapScreen;
        //************************************************************
        public MenuEntryController(BitmapScreen bitmap_screen, int capacity)
        {
            Direction = DirectionType.Vertical;
            BitmapScreen = bitmap_screen;
            IsActive = true;
            // The capacity must cover every active entry that will be added, since the array never
            // grows.
            _Entries = new EntryItem[capacity];
            // -1 means nothing is selected.
            _SelectedIndex = -1;
        }

        /// <summary>
        /// 全消去
        /// </summary>
        public void Clear()
        {
            for (int count = 0; count < _Entries.Length; count++)
            {
                EntryItem entry = _Entries[count];
                if (entry != null)
                {
                    // Entries are taken off the screen as well as out of their slots.
                    BitmapScreen.Remove(entry.AnimationObj);
                    _Entries[count] = null;
                }
            }
            // Inactive entries are on the screen too, though not in _Entries.
            foreach (EntryItem entry in _InactiveEntries)
            {
                BitmapScreen.Remove(entry.AnimationObj);
            }
            _InactiveEntries.Clear();
            _SelectedIndex = -1;
            _EntryCount = 0;
            // Clear also unlocks a controller that a selection had locked.
            IsActive = true;
        }

        /// <summary>
        /// Only active entries are shown or hidden; inactive ones keep their visibility.
        /// </summary>
        public void Show(bool flag)
        {
            for (int count = 0; count < _Entries.Length; count++)
            {
                EntryItem entry = _Entries[count];
                if (entry != null)
                {
                    entry.AnimationObj.IsActive = flag;
                }
            }
        }

        /// <summary>
        /// 追加
        /// </summary>
        /// <param name="entry"></param>
        public void AddEntry(EntryItem entry)
        {
            BitmapScreen.Add(entry.AnimationObj);
            // Every added entry starts in the unselected pose.
            entry.AnimationObj.SetAnimation(AnimationID.ID.Idle_Left);

            if (entry.IsActive)
            {
                for (int count = 0; count < _Entries.Length; count++)
                {
                    if (_Entries[count] == null)
                    {
                        _Entries[count] = entry;
                        break;
                    }
                }
                _EntryCount++;
                // The first active entry added becomes the selection and gets highlighted.
                if (_SelectedIndex < 0)
                {
                    _SelectedIndex = 0;
                    _SelectIndexProc();
                }
            }
            else
            {
                //ゴミ箱へ
                entry.AnimationObj.SetAnimation(AnimationID.ID.Ded_Left);
                // Kept only so that Clear and RemoveEntry can take it off the screen later.
                _InactiveEntries.Add(entry);
            }
        }
        
        /// <summary>
        /// 削除
        /// </summary>
        /// <param name="entry"></param>
        public void RemoveEntry(EntryItem entry, bool is_remove_bitmap)
        {
            // True takes the entry off the screen and out of the inactive list; false leaves it
            // visible in the Ded_Left pose.
            if (is_remove_bitmap)
            {
                BitmapScreen.Remove(entry.AnimationObj);
                _InactiveEntries.Remove(entry);
            }
            else
            {
                entry.AnimationObj.SetAnimation(AnimationID.ID.Ded_Left);
            }

            // Once the entry is found, each later slot moves one place to the left to keep the
            // array packed: [A,B,C,null] without B becomes [A,C,null,null].
            int remove_index = -1;
            for (int count = 0; count < _Entries.Length; count++)
            {
                if (remove_index >= 0)
                {
                    _Entries[count - 1] = _Entries[count];
                }
                else if (_Entries[count] == entry)
                {
                    _Entries[count] = null;
                    remove_index = count;
                    continue;
                }
            }
            // An inactive entry was never in the array, so the count and selection stay.
            if (remove_index < 0)
            {
                return;
            }
            _EntryCount--;

            //削除したインデックスが選択箇所の場合
            if (remove_index == _SelectedIndex)
            {
                // The first entry is selected again, or none when no entry is left.
                _SelectedIndex = _EntryCount > 0 ? 0 : -1;
                if (_SelectedIndex == 0)
                {
                    _SelectIndexProc();
                }
            }
            else if (remove_index < _SelectedIndex)
            {
                // The selected entry moved one slot left with the later ones.
                _SelectedIndex--;
            }
        }
        //************************************************************
        /// <summary>
        /// 操作
        /// </summary>
        /// <param name="input"></param>
        public void HandleInput(InputState input)
        {
            // Vertical menus use up and down, horizontal ones left and right. Going past either
            // end wraps around through SetSelectedIndex.
            if (Direction == DirectionType.Vertical)
            {
                if (input.IsMenuUp(null))
                {
                    // Goes through the property setter, so the cursor sound plays.
                    SelectedIndex -= 1;
                }
                else if (input.IsMenuDown(null))
                {
                    SelectedIndex += 1;
                }
            }
            else
            {
                if (input.IsMenuLeft(null))
                {
                    SelectedIndex -= 1;
                }
                else if (input.IsMenuRight(null))
                {
                    SelectedIndex += 1;
                }
            }

            // Checked after the movement, so a select in the same input acts on the new selection.
            if (input.IsMenuSelect(null))
            {
                SelectEntry(input.LastButtonPressPlayer);
            }
        }
        //************************************************************
        /// <summary>
        /// アニメーション切り替え
        /// </summary>
        public void _SelectIndexProc()
        {
            //全て元に戻す
            EntryItem entry;
            for (int count = 0; count < _Entries.Length; count++)
            {
                entry = _Entries[count];
                if (entry != null)
                {
                    entry.AnimationObj.SetAnimation(AnimationID.ID.Idle_Left);
                }
            }

            //選択した箇所だけ右
            EntryItem selectEntry = _Entries[_SelectedIndex];
            // Needs a valid _SelectedIndex; with -1 the array access would throw.
            selectEntry.AnimationObj.SetAnimation(AnimationID.ID.Idle_Right);
        }
        /// <summary>
        /// 選択箇所を直接指定
        /// </summary>
        /// <param name="index"></param>
        /// <param name="is_sound"></param>
        public void SetSelectedIndex(int index, bool is_sound)
        {
            // With no active entry there is nothing to select.
            if (IsActive == false || _EntryCount == 0)
            {
                return;
            }
            // Wraps by one step only: with 3 entries, any negative index goes to 2 and any index
            // above 2 goes to 0.
            if (index < 0)
            {
                index = _EntryCount - 1;
            }else
            if (index > _EntryCount - 1)
            {
                index = 0;
            }
            // An unchanged index gives no highlight refresh and no sound, for example when a
            // single entry wraps back to itself.
            if (_SelectedIndex != index)
            {
                _SelectedIndex = index;
                this._SelectIndexProc();
                if (is_sound)
                {
                    SoundController.Play(StringDB.sound_effect_cursor31);
                }
            }
        }
        /// <summary>
        /// 選択箇所
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                return _SelectedIndex;
            }
            set
            {
                // Setting through the property always asks for the cursor sound.
                SetSelectedIndex(value, true);
            }
        }

        /// <summary>
        /// Ignored while inactive or while no entry is selected. The menu locks itself only when a
        /// handler actually ran and the entry asks for it.
        /// </summary>
        public void SelectEntry(PlayerIndex playerIndex)
        {
            if (IsActive == false || _SelectedIndex < 0)
            {
                return;
            }
            EntryItem selectEntry = _Entries[_SelectedIndex];
            if (selectEntry.SelectMenuProc(playerIndex))
            {
                if (selectEntry.IsSetActiveFlag)
                {
                    IsActive = false;
                }
            }
        }
    }
}
