/*
 * Runs the title screen, which fades in a timed intro and offers the new game, continue, exit and,
 * in trial mode, full-version entries. The constructor places every image, particle emitter and
 * menu animation inactive and off target, then asks the save controller whether save data exists.
 * When that check completes, the menu entries are built and the intro clock starts. Update then
 * activates and eases each object in by its start time, enables input and starts the music. A
 * chosen slot runs a circle mask before moving on to character select or to loading, whose
 * completion swaps in the map screen.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using RenroZo.Common;
using RenroZo.Data;
using RenroZo.Display;
using RenroZo.Core;
using RenroZo.Sound;
using RenroZo;
using RenroZo.RSEffect.Particle;

namespace RenroZo.Menu.Screen
{
	class GameStartScreen : MenuScreenBase
	{
		/// <summary>
		/// Milliseconds of intro clock after which Update enables the menu entries, once.
		/// </summary>
		private const int BUTTON_ACTIVE_TIME = 2500;
		/// <summary>
		/// Also the start time of the centre emitter and the trial image, so they appear as the
		/// music starts.
		/// </summary>
		private const int SOUND_START_TIME = 1400;

		SelectSaveDataScreen _SelectSaveDataScreen;
		/// <summary>
		/// _Bitmaps, _AnimPosList and _AnimStartTimeList are parallel arrays sharing one index: 12
		/// slots, or 14 in trial mode.
		/// </summary>
		BitmapObj[] _Bitmaps;
		Vector2[] _AnimPosList;
		int[] _AnimStartTimeList;
		/// <summary>
		/// Intro clock in milliseconds; it stays at zero until the save-data check completes, so
		/// nothing animates before the menu exists.
		/// </summary>
		int _CurrentTime;
		bool _IsSoundPlay = false;
		bool _IsHasSaveDataComplete = false;
		BitmapAnimationObj _Menu1;
		BitmapAnimationObj _Menu2;
		BitmapAnimationObj _Menu3;
		BitmapAnimationObj _Menu4;

		ConfirmScreen _ConfirmScreen;
		/// <summary>
		/// Guards the one-time entry activation in Update.
		/// </summary>
		bool _IsSetActiveFlag;
		/// <summary>
		/// Set once the marketplace has been shown, so Update can detect a purchase by IsTrialMode
		/// turning false.
		/// </summary>
		bool _IsDoGetFullVersion;
		/// <summary>
		/// Guards the one-time trial layout change in Update.
		/// </summary>
		bool _IsHideTrialImage;
		Entry.EntryItem _GetFullVersionEntry;

		public GameStartScreen()
			:
			base(4)
		{
			DataManager.LoadImage("img\\title");

			QueueInitParameter init = new QueueInitParameter();
			init.MotionList = 5;					// 追加Motionリスト
			init.BitmapImageObj = 7;				// 追加BitmapImageList
			init.BitmapAnimationObj = 5;
			init.CircleMask = 1;					// 追加CircleMask
			init.BitmapParticle = 80;					// 追加BitmapParticle
			init.PEmitter = 3;
			init.BitmapNumberObj = 0;
			DB.CreateInstance(this, init, true, false, true);

			// Handlers are attached before RefreshHasSaveData, so a completion raised during that
			// call is still handled.
			RenroZoMain.SaveDataController.LoadComplete += new SaveDataController.LoadCompleteEventHandler(SaveDataController_LoadComplete);
			RenroZoMain.SaveDataController.HasDataComplete += new SaveDataController.HasDataCompleteEventHandler(SaveDataController_HasDataComplete);
			RenroZoMain.SaveDataController.RefreshHasSaveData();



			// バックグラウンド
			Add(DB.GetBitmapImageObj(DataManager.ImagesResource["/title/back.png"], 640, 0, 720, 0, 0f));


			DB.RegistPEmitter("effect\\title_eff1");
			DB.RegistPEmitter("effect\\title_eff2");
			DB.RegistPEmitter("effect\\title_eff3");

			// Each emitter already sits at its target in _AnimPosList, so it only waits for its
			// start time and does not slide.
			PEmitter p1 = DB.GetPEmitter("effect\\title_eff1");
			p1.Trans.X = 1540;
			p1.Trans.Y = 700;

			PEmitter p2 = DB.GetPEmitter("effect\\title_eff2");
			p2.Trans.X = 640;
			p2.Trans.Y = 380;


			PEmitter p3 = DB.GetPEmitter("effect\\title_eff3");
			p3.Trans.X = 1540;
			p3.Trans.Y = 380;

			// Menu animations start below their target rows and slide up once activated.
			_Menu1 = DB.GetBitmapAnimationObj(DB.GetMotion("mot\\title\\1"), 640, 780, 0, MapObjLayer.UI4, 0, false);
			_Menu2 = DB.GetBitmapAnimationObj(DB.GetMotion("mot\\title\\2"), 640, 780, 0, MapObjLayer.UI4, 0, false);
			_Menu3 = DB.GetBitmapAnimationObj(DB.GetMotion("mot\\game_pause\\exit_game"), 640, 850, 0, MapObjLayer.UI4, 0, false);
			BitmapObj _Menu5 = null;
			// Twelve base slots; trial mode adds the trial image and the get-full-version entry as
			// slots 12 and 13.
			int _Num = 12;
			if (Guide.IsTrialMode == true)
			{
				_Menu5 = DB.GetBitmapImageObj(DataManager.ImagesResource["/title/trial.png"], 368, 156, 0, MapObjLayer.UI3, 0f);
				_Menu4 = DB.GetBitmapAnimationObj(DB.GetMotion("mot\\title\\get_full_version"), 640, 800, 0, MapObjLayer.UI4, 0, false);
				_Num += 2;
			}


			// タイトルのアニメーション
			_Bitmaps = new BitmapObj[_Num];
			_Bitmaps[0] = DB.GetBitmapImageObj(DataManager.ImagesResource["/title/c012.png"], 35, 760, 0, MapObjLayer.UI3, 0f);
			_Bitmaps[1] = DB.GetBitmapImageObj(DataManager.ImagesResource["/title/c018.png"], 220, 740, 0, MapObjLayer.UI2, 0f);
			_Bitmaps[2] = DB.GetBitmapImageObj(DataManager.ImagesResource["/title/c013.png"], 395, 720, 0, MapObjLayer.UI1, 0f);
			_Bitmaps[3] = DB.GetBitmapImageObj(DataManager.ImagesResource["/title/c014.png"], 530, 700, 0, MapObjLayer.UI0, 0f);
			_Bitmaps[4] = DB.GetBitmapImageObj(DataManager.ImagesResource["/title/logo.png"], 200, 260, 0, MapObjLayer.UI4, 0f);
			_Bitmaps[5] = DB.GetBitmapAnimationObj(DB.GetMotion("mot\\title\\c019"), 1030, 1050, 0, MapObjLayer.UI0, 0f, false);
			_Bitmaps[6] = _Menu1;
			_Bitmaps[7] = _Menu2;
			_Bitmaps[8] = _Menu3;
			_Bitmaps[9] = p1;
			_Bitmaps[10] = p2;
			_Bitmaps[11] = p3;
			if (Guide.IsTrialMode == true)
			{
				_Bitmaps[12] = _Menu5;
				_Bitmaps[13] = _Menu4;
			}
			// Every object is added now but kept inactive, and Update activates each one when its
			// start time passes.
			foreach (BitmapObj bitmap in _Bitmaps)
			{
				Add(bitmap);
				bitmap.IsActive = false;
			}

			// Targets for easing; the start positions differ, e.g. c012 moves from x 35 to 135 and
			// c019 from y 1050 to 750.
			_AnimPosList = new Vector2[_Num];
			_AnimPosList[0] = new Vector2(135, 760);
			_AnimPosList[1] = new Vector2(320, 740);
			_AnimPosList[2] = new Vector2(495, 720);
			_AnimPosList[3] = new Vector2(630, 700);
			_AnimPosList[4] = new Vector2(300, 260);
			_AnimPosList[5] = new Vector2(1030, 750);
			// In trial mode, continue, start and exit sit higher and exit lower, leaving row 550
			// for get-full-version.
			_AnimPosList[6] = Guide.IsTrialMode == true ? new Vector2(640, 480) : new Vector2(640, 530);
			_AnimPosList[7] = Guide.IsTrialMode == true ? new Vector2(640, 410) : new Vector2(640, 460);
			_AnimPosList[8] = Guide.IsTrialMode == true ? new Vector2(640, 620) : new Vector2(640, 600);
			_AnimPosList[9] = new Vector2(1540, 700);
			_AnimPosList[10] = new Vector2(640, 380);
			_AnimPosList[11] = new Vector2(1540, 380);
			if (Guide.IsTrialMode == true)
			{
				_AnimPosList[12] = new Vector2(468, 156);
				_AnimPosList[13] = new Vector2(640, 550);
			}

			_AnimStartTimeList = new int[_Num];
			_AnimStartTimeList[0] = 500;
			_AnimStartTimeList[1] = 600;
			_AnimStartTimeList[2] = 700;
			_AnimStartTimeList[3] = 800;
			_AnimStartTimeList[4] = 1200;
			_AnimStartTimeList[5] = 1500;
			_AnimStartTimeList[6] = 1600;
			_AnimStartTimeList[7] = 1700;
			_AnimStartTimeList[8] = 1900;
			_AnimStartTimeList[9] = 700;
			_AnimStartTimeList[10] = SOUND_START_TIME;
			_AnimStartTimeList[11] = 700;
			if (Guide.IsTrialMode == true)
			{
				_AnimStartTimeList[12] = SOUND_START_TIME;
				_AnimStartTimeList[13] = 1800;
			}
			// Input stays off until BUTTON_ACTIVE_TIME even after the entries are added.
			_Entry.IsActive = false;
		}

		//-----------------------------------------------------------------------
		void SaveDataController_HasDataComplete()
		{
			// Starts the intro clock in Update.
			_IsHasSaveDataComplete = true;

			_Menu2.FrameFactor = 0.5f;
			// Continue gets HasSaveData() as its second argument, while every other entry gets
			// true; entries are added in the order continue, start, get-full-version, exit.
			Entry.EntryItem item2 = new Entry.EntryItem(_Menu2, RenroZoMain.SaveDataController.HasSaveData());
			item2.SelectMenu += new Entry.EntryItem.SelectMenuEventHandler(continue_entry_SelectMenu);
			_Entry.AddEntry(item2);

			_Menu1.FrameFactor = 0.5f;
			Entry.EntryItem item1 = new Entry.EntryItem(_Menu1, true);
			item1.SelectMenu += new Entry.EntryItem.SelectMenuEventHandler(start_entry_SelectMenu);
			_Entry.AddEntry(item1);

			if (Guide.IsTrialMode == true)
			{
				_Menu4.FrameFactor = 0.5f;
				_GetFullVersionEntry = new Entry.EntryItem(_Menu4, true);
				_GetFullVersionEntry.IsSetActiveFlag = false;
				_GetFullVersionEntry.SelectMenu += new Entry.EntryItem.SelectMenuEventHandler(getFullVersion_entry_SelectMenu);
				_Entry.AddEntry(_GetFullVersionEntry);
			}


			_Menu3.FrameFactor = 0.5f;
			Entry.EntryItem item3 = new Entry.EntryItem(_Menu3, true);
			item3.SelectMenu += new Entry.EntryItem.SelectMenuEventHandler(exitGame_entry_SelectMenu);
			_Entry.AddEntry(item3);


			// Child screens are created once here and reused, each re-initialised by Init before
			// being shown.
			_SelectSaveDataScreen = new SelectSaveDataScreen();
			_SelectSaveDataScreen.CloseEvent += new CloseEventHandler(game_select_save_screen_CloseEvent);


			_ConfirmScreen = new ConfirmScreen(DataManager.Strings["confirm_exit_game"]);
			_ConfirmScreen.CloseEvent += new CloseEventHandler(_ConfirmScreen_CloseEvent);
		}

		void _ConfirmScreen_CloseEvent(ScreenBase sender)
		{
			// Any answer other than Yes returns to the title with input re-enabled.
			if (_ConfirmScreen.Selected == ConfirmScreen.SelectedType.Yes)
			{
				RenroZoMain.ExitGame();
			}
			else
			{
				_Entry.IsActive = true;
			}
		}

		void SaveDataController_LoadComplete(SaveData save_data)
		{
			// Loading finishes here: this screen is removed and replaced by the map screen for the
			// loaded data.
			MenuController.RemoveScreen(this, true, true);
			MenuController.AddScreen(new MapScreen(save_data));
		}


		void continue_entry_SelectMenu(Entry.EntryItem sender, Microsoft.Xna.Framework.PlayerIndex playerIndex)
		{
			// Load mode; mask_Complete later branches on this type.
			_SelectSaveDataScreen.Init(SelectSaveDataScreen.Types.Load);
			MenuController.AddScreen(_SelectSaveDataScreen);
		}

		void exitGame_entry_SelectMenu(Entry.EntryItem sender, Microsoft.Xna.Framework.PlayerIndex playerIndex)
		{
			_ConfirmScreen.Init();
			MenuController.AddScreen(_ConfirmScreen);
		}

		void getFullVersion_entry_SelectMenu(Entry.EntryItem sender, Microsoft.Xna.Framework.PlayerIndex playerIndex)
		{
			// ShowMarketplace can throw GamerPrivilegeException, and in that case the sign-in
			// guide is shown and the purchase flag stays false.
			try
			{
				Guide.ShowMarketplace(playerIndex);
				_IsDoGetFullVersion = true;
			}
			catch(GamerPrivilegeException)
			{
				Guide.ShowSignIn(4, true);
			}
			// Input returns in both outcomes.
			_Entry.IsActive = true;
		}

		void start_entry_SelectMenu(Entry.EntryItem sender, Microsoft.Xna.Framework.PlayerIndex playerIndex)
		{
			_SelectSaveDataScreen.Init(SelectSaveDataScreen.Types.New);
			MenuController.AddScreen(_SelectSaveDataScreen);
		}

		void game_select_save_screen_CloseEvent(ScreenBase sender)
		{
			SelectSaveDataScreen screen = sender as SelectSaveDataScreen;
			// A negative index means no slot was chosen, so the menu simply becomes active again.
			if (screen.SelectSaveIndex >= 0)
			{
				CircleMask mask = DB.GetCircleMask(new Vector2(640, 360), true);
				// The screen travels in Tag so mask_Complete can read its type and slot after the
				// transition.
				mask.Tag = screen;
				mask.Complete += new CircleMask.CompleteEventHandler(mask_Complete);
				Add(mask);
				SoundController.Stop(StringDB.sound_bgm_opening, 1000, 0, 0, 0);
			}
			else
			{
				_Entry.IsActive = true;
			}
		}

		void mask_Complete(CircleMask sender)
		{
			SelectSaveDataScreen screen = sender.Tag as SelectSaveDataScreen;
			// New game goes to character select for the slot; load starts an asynchronous load
			// whose result arrives in SaveDataController_LoadComplete.
			if (screen.Type == SelectSaveDataScreen.Types.New)
			{
				// The next screen is added before this one is removed.
				MenuController.AddScreen(new ChrSelectScreen(screen.SelectSaveIndex));
				MenuController.RemoveScreen(this, true, true);
			}
			else if (screen.Type == SelectSaveDataScreen.Types.Load)
			{
				RenroZoMain.SaveDataController.Load(screen.SelectSaveIndex);
			}
		}


		//-----------------------------------------------------------------------
		public override void Update(GameTime gameTime)
		{
			base.Update(gameTime);

			if (_IsHasSaveDataComplete == true)
			{
				_CurrentTime += gameTime.ElapsedGameTime.Milliseconds;
			}

			for (int i = 0; i < _Bitmaps.Length; i++)
			{
				if (_AnimStartTimeList[i] <= _CurrentTime)
				{
					BitmapObj bitmap = _Bitmaps[i];
					bitmap.IsActive = true;
					Vector2 animPos = _AnimPosList[i];
					// Moves 30% of the remaining distance each frame: from x 35 toward 135, it
					// reaches 65, then 86, then about 100.7, approaching without overshoot.
					bitmap.Trans.X += (animPos.X - bitmap.Trans.X) * 0.3f;
					bitmap.Trans.Y += (animPos.Y - bitmap.Trans.Y) * 0.3f;
				}
			}


			if (_CurrentTime > BUTTON_ACTIVE_TIME && _IsSetActiveFlag == false)
			{
				_IsSetActiveFlag = true;
				_Entry.IsActive = true;
			}

			if (_CurrentTime > SOUND_START_TIME && _IsSoundPlay == false)
			{
				_IsSoundPlay = true;
				SoundController.Play(StringDB.sound_bgm_opening);
			}

			// Runs once after a purchase: targets move the trial image from y 156 to -44,
			// get-full-version from 550 to 750 and exit from 620 to 550, then the entry is
			// dropped. Slots 12 and 13 exist only in trial mode, where alone the flag can be set.
			if (_IsHideTrialImage == false && _IsDoGetFullVersion == true && Guide.IsTrialMode == false)
			{
				_IsHideTrialImage = true;
				_AnimPosList[12].Y -= 200;
				_AnimPosList[13].Y += 200;
				_AnimPosList[8].Y -= 70;
				_Entry.RemoveEntry(_GetFullVersionEntry, false);
			}
		}

		//-----------------------------------------------------------------------
		public override void Dispose()
		{
			base.Dispose();
			DataManager.UnLoadImage("img\\title");
			// Removing a new delegate detaches the handler added in the constructor, because
			// delegates compare equal by target and method.
			RenroZoMain.SaveDataController.LoadComplete -= new SaveDataController.LoadCompleteEventHandler(SaveDataController_LoadComplete);
			RenroZoMain.SaveDataController.HasDataComplete -= new SaveDataController.HasDataCompleteEventHandler(SaveDataController_HasDataComplete);
		}
	}
}
