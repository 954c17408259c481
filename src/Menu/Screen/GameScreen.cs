using System;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Media;
using XNATest;
using RenroZo.Sound;
using RenroZo.Scean;
using RenroZo.Camera;
using RenroZo.Animation;
using RenroZo.Data;
using RenroZo.Character;
using RenroZo.Event;
using RenroZo.Map;
using RenroZo.Display;
using RenroZo.Core;
using RenroZo.LoaderInfo;

namespace RenroZo.Menu.Screen
{
    /// <summary>
    /// Stage screen: loads on a background thread, then adds and removes scenery, enemies and event
    /// areas per camera column.
    /// </summary>
    public class GameScreen : BitmapScreen
    {
        LoadingScreen _LoadingScreen;
        CameraChangeIndexList _CameraChangeIndexList;
        public SaveData SaveData;

        GamePauseScreen _GamePauseScreen;
        string _SceneKey;
        public bool IsShowPlayerStatus = true;
        static QueueData _QueueDataOnce;
        public static GameScreen Singleton;

        public GameScreen(SaveData save_data,string scene_key)
        {
            // Singleton points to the most recently built screen.
            Singleton = this;
            // The screen stays inactive and hidden while _Load runs on its worker thread.
            IsActive = false;
            IsHidden = true;
            SaveData = save_data;
            _SceneKey = scene_key;
            SaveData.Flags["is_trial"] = Guide.IsTrialMode;
            _CameraChangeIndexList = new CameraChangeIndexList();

            _LoadingScreen = new LoadingScreen();
            MenuController.AddScreen(_LoadingScreen);
            RenroZoMain.TotalFrame = 0;
            Thread thread = new Thread(_Load);
            thread.Start();
        }
        private void _Load()
        {
            // SetProcessorAffinity exists only on Xbox 360 under XNA; this pins loading to
            // hardware thread 4.
#if XBOX
            Thread.CurrentThread.SetProcessorAffinity(new int[] { 4 });
#endif
            SoundController.Reset();
            _GamePauseScreen = new GamePauseScreen();
            _GamePauseScreen.CloseEvent += new CloseEventHandler(_GamePauseScreen_CloseEvent);
            Camera.CameraIndexChange += new RenroZo.Camera.Camera2D.CameraIndexChangeEventHandler(_Camera_CameraIndexChange);
            CameraController = new RenroZo.Camera.CameraController(Camera, this);
            CameraController.IsFollowPlayer = true;
            ChrController = new ChrController(this);
            EventItemController = new EventItemController(this);
            // Earlier data is unloaded first; one static QueueData is kept and reused across
            // stages.
            DB.UnLoad();
            if (_QueueDataOnce == null)
            {
                _QueueDataOnce = new QueueData();
            }
            DB.CreateInstance(this, QueueInitParameter.Game, true, true, true, _QueueDataOnce);
            for (int i = 0; i < PlayerController.ChrKeyList.Length; i++)
            {
                DB.RegistCharacter(PlayerController.ChrKeyList[i]);
            }

            DataManager.LoadImage(@"img\eff");

            DB.SetCurrentStage(_SceneKey, this);

            DB.AddEvent(@"event\system", this);
            DB.AddEvent(DB.CurrentStage.EventFileKey, this);
            for (int i = 0; i < SaveData.ChrDatas.Length; i++)
            {
                ChrData chr_data = SaveData.ChrDatas[i];
                if (chr_data != null)
                {
                    // Players are spread 40 units apart on X with a random -20 to 19 offset in
                    // depth; the slot index i is passed on.
                    PlayerObj player = DB.GetCharacter(@"chr\" + chr_data.ChrID, BitmapCharacter.ChrType.Player, DB.CurrentStage.StartPos.X + i * 40, 0, DB.CurrentStage.StartPos.Y + RenroZoMain.Random.Next(-20, 20), i) as PlayerObj;
                    player.IsEntry = true;
                    chr_data.SetData(player);
                    player.ChrStatus.Update();
                    ChrController.AddChr(player,player.GetChrUid());
                }
            }

            // The camera is centered on the start X, with its bottom edge 200 units below the
            // start Y.
            Camera.Trans.X = DB.CurrentStage.StartPos.X - Camera.Trans.Rect.Width / 2;
            Camera.Trans.Y = DB.CurrentStage.StartPos.Y - Camera.Trans.Rect.Height + 200;

            // The loading screen is removed only after characters and the camera are ready.
            MenuController.RemoveScreen(_LoadingScreen, true, true);

            DB.RegstData(@"game_reg");

            // The enter event runs last, once registered data and characters exist.
            EventItemController.Exec(DB.CurrentStage.EnterEvent);
        }

        void _GamePauseScreen_CloseEvent(ScreenBase sender)
        {
            IsActive = true;
        }

        public void SetMoveLimitRect(Rectangle rect)
        {
            ChrController.LimitRect = rect;
        }

        public void SetCameraLimitRect(int time, Rectangle rect)
        {
            // The limit width is reduced by the view width, so the rectangle limits the camera's
            // left edge.
            CameraController.MoveLimitRect(time, rect.X, 0, rect.Width - Camera.Trans.Rect.Width, rect.Height);
        }

        void _Camera_CameraIndexChange(int beforeIndex, int newIndex)
        {
            // The result is |sub|·√2 truncated, so it equals 1 only when columns differ by exactly
            // one; 0 or 2 and more means a jump.
            int sub = newIndex - beforeIndex;
            int sqrt = (int)Math.Sqrt(Math.Pow(sub, 2) + Math.Pow(sub, 2));
            _CameraChangeIndexList.Clear();
            if (sqrt == 1)
            {
                // Index -1 marks the first placement; only the current and next columns load.
                if (beforeIndex == -1)
                {
                    _CameraChangeIndexList.Add.Add(newIndex);
                    _CameraChangeIndexList.Add.Add(newIndex + 1);
                }
                else if (beforeIndex < newIndex)
                {
                    _CameraChangeIndexList.Add.Add(newIndex + 1);
                    _CameraChangeIndexList.Del.Add(beforeIndex - 1);
                }
                else
                {
                    _CameraChangeIndexList.Add.Add(newIndex - 1);
                    _CameraChangeIndexList.Del.Add(beforeIndex + 1);
                }

            }
            else
            {
                // A jump reloads the three columns around the new index and drops the three around
                // the old one.
                _CameraChangeIndexList.Add.Add(newIndex - 1);
                _CameraChangeIndexList.Add.Add(newIndex);
                _CameraChangeIndexList.Add.Add(newIndex + 1);
                _CameraChangeIndexList.Del.Add(beforeIndex - 1);
                _CameraChangeIndexList.Del.Add(beforeIndex);
                _CameraChangeIndexList.Del.Add(beforeIndex + 1);
            }

            // Removals run before additions so a column found in both lists ends up loaded.
            for (int i = 0; i < _CameraChangeIndexList.Del.Count; i++)
            {
                // Indices outside 0 to XIndexCount-1 are skipped, so the ends of the stage need no
                // special case.
                if (DB.CurrentStage.XIndexCount - 1 >= _CameraChangeIndexList.Del[i] && 0 <= _CameraChangeIndexList.Del[i])
                {
                    RemoveRange(DB.CurrentStage.SceneItems[_CameraChangeIndexList.Del[i]]);
                    ChrController.RemoveEventAreas(DB.CurrentStage.EventAreas[_CameraChangeIndexList.Del[i]]);
                }
            }
            for (int i = 0; i < _CameraChangeIndexList.Add.Count; i++)
            {
                if (DB.CurrentStage.XIndexCount - 1 >= _CameraChangeIndexList.Add[i] && 0 <= _CameraChangeIndexList.Add[i])
                {
                    AddRange(DB.CurrentStage.SceneItemInfos[_CameraChangeIndexList.Add[i]], DB.CurrentStage.SceneItems[_CameraChangeIndexList.Add[i]]);
                    ChrController.AddEventAreas(DB.CurrentStage.EventAreas[_CameraChangeIndexList.Add[i]]);
                }
            }

            for (int i = 0; i < _CameraChangeIndexList.Add.Count; i++)
            {
                // Characters and traps spawn only the first time a column loads; AddedXIndexList
                // stops them returning.
                if (DB.CurrentStage.XIndexCount - 1 >= _CameraChangeIndexList.Add[i] && 0 <= _CameraChangeIndexList.Add[i] && !DB.CurrentStage.AddedXIndexList[_CameraChangeIndexList.Add[i]])
                {
                    ChrController.AddChrRange(DB.CurrentStage.Characters[_CameraChangeIndexList.Add[i]]); AddRange(DB.CurrentStage.Traps[_CameraChangeIndexList.Add[i]]);
                    DB.CurrentStage.AddedXIndexList[_CameraChangeIndexList.Add[i]] = true;
                }
            }

            // A column's event fires once and is cleared even when the pool drops it.
            if (DB.CurrentStage.Events[newIndex] != null)
            {
                EventItemController.Exec(DB.CurrentStage.Events[newIndex]);
                DB.CurrentStage.Events[newIndex] = null;
            }
        }

        public override void HandleInput(InputState input)
        {
            if (input.IsKeyPress(Keys.Enter) || input.IsButtonPress(Buttons.LeftShoulder))
            {
                GC.Collect();
            }

            if (input.IsPauseGame(null) && ChrController.IsOperation)
            {
                _GamePauseScreen.Init();

                MenuController.AddScreen(_GamePauseScreen);
                IsActive = false;
                return;
            }

            for (int i = 0; i < ChrController.Players.Length; i++)
            {
                PlayerObj player = ChrController.Players[i];
                if (player.IsActive)
                {
                    player.Operation(input);
                }
            }
        }
        /// <summary>
        /// Characters update before objects, limits are applied next and the camera updates last,
        /// following the final positions.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            ChrController.Update();
            for (int i = 0; i < _ObjsIndex; i++)
            {
                BitmapObj obj = _Objs[i];
                if (obj.IsActive)
                {
                    obj.Update(gameTime);
                }
            }
            ChrController.Limit();
            CameraController.Update(gameTime);
            Camera.Update();
        }
        public override void Draw()
        {
            base.Draw();
            if (IsShowPlayerStatus)
            {
                for (int i = 0; i < ChrController.Players.Length; i++)
                {
                    PlayerObj player = ChrController.Players[i];
                    if (player.IsActive)
                    {
                        player.DrawStatus(_Graphics);
                    }
                }
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            _GamePauseScreen.CloseEvent -= new CloseEventHandler(_GamePauseScreen_CloseEvent);
            MenuController.RemoveScreen(_GamePauseScreen, true, false);
            EventFunction.IsActive = false;
            DataManager.UnLoadImage(@"img\eff");
            // The scene info is loaded again to find which images to unload.
            SceneInfo scene_info = DataManager.ContentManager.Load<SceneInfo>(_SceneKey);
            foreach (string s in scene_info.ImageResourceKeyList)
            {
                DataManager.UnLoadImage(s);
            }
            DB.ReturnQueueData();
        }
    }
}
