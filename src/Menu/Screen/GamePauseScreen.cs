/*
 * Pause menu with seven entries stacked down the screen. Choosing an entry either closes the menu,
 * shows an image in place of the hidden entries, or opens a shared confirm dialog for retire and
 * exit. _SelectIndex remembers which entry opened the dialog, so the close handler knows which
 * game event to run. HandleInput sends keys to an open image first, and to the entry list only
 * when no image is shown.
 */
using System;
using Microsoft.Xna.Framework;
using RenroZo.Display;
using RenroZo.Data;
using RenroZo.Menu.Entry;

namespace RenroZo.Menu.Screen {
	internal class GamePauseScreen : MenuScreenBase {

		BitmapObj _ControlsImg;
		ConfirmScreen _ConfirmScreen;
		int _SelectIndex;

        public GamePauseScreen()
            : base(7) {

            // The counts match what the screen builds: seven motions and seven animation objects
            // for the entries, two image objects for the title and one sub-image at a time, and
            // one party status panel.
            DB.CreateInstance(this, new QueueInitParameter { MotionList = 7, BitmapImageObj = 2, BitmapAnimationObj = 7, PartyStatus = 1 });

			_ConfirmScreen = new ConfirmScreen(DataManager.Strings["save_override"]);
			_ConfirmScreen.CloseEvent += new CloseEventHandler(_ConfirmScreen_CloseEvent);

			Add(DB.GetBitmapImageObj(DataManager.ImagesResource["/sys/game_pause/title.png"], 640, 0, 100, 1000));

			// A label's array position becomes its entry Index, which both switch statements use.
			// The value 200 + i * 72 spaces the entries 72 apart, from 200 for resume to 632 for
			// exit_game.
			var labels = new string[]{ 
				"resume",
				"status",
				"controls",
				"combo",
				"ability",
				"retire",
				"exit_game"
			};

			for (int i = 0; i < labels.Length; i++) {
				string name = labels[i];
				var img = DB.GetBitmapAnimationObj(DB.GetMotion("mot\\game_pause\\" + name), 640, 0, 200 + i * 72, 1000);
				img.FrameFactor = 0.5f;
				var entryItem = new EntryItem(img, true, i);
				entryItem.SelectMenu += new EntryItem.SelectMenuEventHandler(entryItem_SelectMenu);
				_Entry.AddEntry(entryItem);
			}
		}

		void _ConfirmScreen_CloseEvent(ScreenBase sender) {
			if (_ConfirmScreen.Selected == ConfirmScreen.SelectedType.Yes) {
                // Only entries 5 and 6 open this dialog, so these are the only two events it runs.
                switch(_SelectIndex){
                    case 5:
                        GameScreen.Singleton.EventItemController.Exec("retire");
                        break;
                    case 6:
                        GameScreen.Singleton.EventItemController.Exec("exit_game");
                        break;
                }
				MenuController.RemoveScreen(this);
			} else {
				IsHidden = false;
				_Entry.IsActive = true;
			}
		}

		void entryItem_SelectMenu(EntryItem sender, PlayerIndex playerIndex) {
			_SelectIndex = sender.Index; 
			switch (sender.Index) {
				case 0:
					MenuController.RemoveScreen(this);
					break;
				case 1:
					_ShowSubContent();
					_ControlsImg = DB.GetPartyStatus(GameScreen.Singleton.ChrController.Players, GameScreen.Singleton.ChrController.PlayerCount);
					Add(_ControlsImg);
					// Hides the in-game status panel while the party panel is shown; closing any
					// sub-image sets it back to true.
					GameScreen.Singleton.IsShowPlayerStatus = false;
					break;
				case 2:
					_ShowSubContent();
					_ControlsImg = DB.GetBitmapImageObj(DataManager.ImagesResource["/sys/controls/help_" + DataManager.Lang + ".png"], 640, 720, 0, 30000);
					Add(_ControlsImg);
					break;
				case 3:
					_ShowSubContent();
					_ControlsImg = DB.GetBitmapImageObj(DataManager.ImagesResource["/sys/controls/combo_" + DataManager.Lang + ".png"], 640, 720, 0, 30000);
					Add(_ControlsImg);
					break;
				case 4:
					_ShowSubContent();
					_ControlsImg = DB.GetBitmapImageObj(DataManager.ImagesResource["/sys/controls/ability_" + DataManager.Lang + ".png"], 640, 720, 0, 30000);
					Add(_ControlsImg);
					break;
                case 5:
                    _ConfirmScreen.Init(DataManager.Strings["confirm_retire"]);
                    MenuController.AddScreen(_ConfirmScreen);
                    break;
                case 6:
                    _ConfirmScreen.Init(DataManager.Strings["confirm_exit_game"]);
					MenuController.AddScreen(_ConfirmScreen);
                    break;
			}
		}

		public void Init() {
			_Entry.IsActive = true;
			_Entry.SetSelectedIndex(0, false);
		}

		public override void HandleInput(InputState input) {

			// While a sub-image is open, select or cancel only closes it and shows the entries
			// again. The same press does not also leave the menu.
			if (_ControlsImg != null) {
				if (input.IsMenuSelect() || input.IsMenuCancel()) {
					Remove(_ControlsImg);
					_ControlsImg = null;
					_Entry.Show(true);
					_ResetActive();
					GameScreen.Singleton.IsShowPlayerStatus = true;
				}
			} else {
				base.HandleInput(input);
				if (input.IsMenuCancel()) {
					MenuController.RemoveScreen(this);
				}
			}
		}

		void _ShowSubContent() {
			_Entry.Show(false);
		}

		enum TweenIndex {
			None,
			ResumeGame,
		}
	}
}
