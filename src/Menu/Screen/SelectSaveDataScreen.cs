/*
 * A menu for picking a save slot in New or Load mode. The constructor builds a title, a scroll
 * image and one entry per slot, and records once which slots hold data. Entries reach the
 * controller only in Init(type), which enables every slot for New and only filled slots for Load.
 * Choosing a slot sets SelectSaveIndex and closes the screen, but in New mode an occupied slot
 * first opens a confirm screen. Cancel closes the screen with SelectSaveIndex left at -1.
 */
using System;
using RenroZo.Data;
using RenroZo.LoaderInfo;
using RenroZo.Display;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using RenroZo.Menu.Entry;
using RenroZo.Character;
using RenroZo.Core;

namespace RenroZo.Menu.Screen
{
    class SelectSaveDataScreen : MenuScreenBase
    {
        public enum Types
        {
            New,
            Load
        }
        public Types Type;
        public int SelectSaveIndex;
        /// <summary>
        /// Filled once in the constructor and not refreshed by Init.
        /// </summary>
        private bool[] _HasSaveDatas;
        private EntryItem[] _EntryList;
        private ConfirmScreen _ConfirmScreen;
        /// <summary>
        /// Holds the occupied slot while the confirm screen is open, so a Yes answer can commit it.
        /// </summary>
        private int _Confirm_Before_SelectIndex;

        //----------
        public SelectSaveDataScreen()
            : base(SaveDataController.SaveDataLength)
        {
            _ConfirmScreen = new ConfirmScreen(DataManager.Strings["save_override"]);
            // Subscribed once here, while Init reuses the same confirm screen.
            _ConfirmScreen.CloseEvent += new ScreenBase.CloseEventHandler(_ConfirmScreen_CloseEvent);

            //ビットマップオブジェクトの取得
            QueueInitParameter p = new QueueInitParameter();
            p.MotionList = 3;
            p.BitmapImageObj = 1;
            p.BitmapAnimationObj = 3;
            p.StringDisplay = 1;
            DB.CreateInstance(this, p);

            StringDisplay title = DB.GetStringDisplay(
                            DataManager.Fonts.Fonts[FontDB.FontType_ScenceTitle],
                            DataManager.Strings["select_save_slot"],
                            -1,
                            StringDisplay.Align.Top,
                            new Vector2(0, 180),
                            StringDisplay.Styles.None,
                            Color.Black);
            
            Add(title);

            Add(DB.GetBitmapImageObj(DataManager.ImagesResource["/title/v_scroll.png"], 620, 680, 0, 1000, 0));

            //------------
            _HasSaveDatas = new bool[SaveDataController.SaveDataLength];
            _EntryList = new EntryItem[SaveDataController.SaveDataLength];
            for (int i = 0; i < SaveDataController.SaveDataLength; i++)
            {
                _HasSaveDatas[i] = RenroZoMain.SaveDataController.HasSaveDataAt(i);

                // The motion name uses i + 1, so the first entry loads slot1. The third position
                // argument steps by 100 per slot: 360, 460, 560.
                BitmapAnimationObj text_item = DB.GetBitmapAnimationObj(DB.GetMotion("mot\\title\\slot" + (i + 1)),
                    640,
                    0,
                    360 + (i * 100),
                    10000, 0, false);
                text_item.FrameFactor = 0.5f;
                // Passing i lets the handler find the slot through sender.Index.
                EntryItem e = new EntryItem(text_item, true, i);
                e.SelectMenu += new EntryItem.SelectMenuEventHandler(entry_SelectMenu);
                _EntryList[i] = e;
            }
        }

        /* 確認画面が閉じた */
        void _ConfirmScreen_CloseEvent(ScreenBase sender)
        {
            // Yes commits the remembered slot and closes this screen. Any other answer shows the
            // list again and turns input back on.
            if (_ConfirmScreen.Selected == ConfirmScreen.SelectedType.Yes)
            {
                SelectSaveIndex = _Confirm_Before_SelectIndex;
                MenuController.RemoveScreen(this);
            }
            else
            {
                this.IsHidden = false;
                _Entry.IsActive = true;
            }
        }

        /// <summary>
        /// 種類を指定してスロット項目を初期化
        /// </summary>
        public void Init(Types type)
        {
            this.Type = type;
            SelectSaveIndex = -1;

            // Clearing and re-adding on every call lets one screen switch between New and Load.
            _Entry.Clear();
            for (int i = 0; i < _EntryList.Length; i++)
            {
                //新規は常に有効、読込はデータ有無
                bool active = false;
                // For example, with data in slots [true, false, true], Load enables slots 0 and 2,
                // while New enables all three.
                if (Type == Types.New)
                {
                    active = true;
                }
                else if (Type == Types.Load)
                {
                    active = _HasSaveDatas[i];
                }
                EntryItem e = _EntryList[i];
                e.IsActive = active;
                _Entry.AddEntry(e);
            }
        }

        //----------------------
        void entry_SelectMenu(EntryItem sender, PlayerIndex playerIndex)
        {
            // In New mode, an empty slot is taken at once and an occupied one waits for
            // confirmation. In Load mode, only enabled, filled slots can be picked.
            if (Type == Types.New)
            {
                //データが存在する場所の場合は確認ウィンドウ
                if (_HasSaveDatas[sender.Index])
                {
                    _Confirm_Before_SelectIndex = sender.Index;
                    _ConfirmScreen.Init();
                    MenuController.AddScreen(_ConfirmScreen);
                    // Hidden while the confirm screen is up, and shown again by the close handler
                    // when the answer is not Yes.
                    this.IsHidden = true;
                }
                else
                {
                    SelectSaveIndex = sender.Index;
                    MenuController.RemoveScreen(this);
                }
            }
            else if (Type == Types.Load)
            {
                SelectSaveIndex = sender.Index;
                MenuController.RemoveScreen(this);
            }
        }

        //入力
        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);
            // Cancel closes the screen without choosing, so SelectSaveIndex keeps the -1 set by
            // Init.
            if (input.IsMenuCancel(null))
            {
                MenuController.RemoveScreen(this);
            }
        }
    }
}
