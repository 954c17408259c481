/*
 * Runs the world map. It looks up the map named in the save data, shows only the map images whose
 * flag rules the save meets, and puts a character marker on the saved point. Input stays off until
 * an opening circle mask completes. After that, directional input moves the marker to a linked
 * point whose flags allow it, and the right stick pans the camera. Selecting stores the point,
 * plays a closing mask, and then replaces this screen with a GameScreen for that point's scene.
 * Update eases the camera toward the marker each frame.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using RenroZo.Display;
using RenroZo.Data;
using RenroZo.Map;
using RenroZo.LoaderInfo;

namespace RenroZo.Menu.Screen
{
    /// <summary>
    /// マップ画面
    /// </summary>
    class MapScreen : BitmapScreen
    {
        /// <summary>
        /// FlagType values. The image filter in the constructor treats any value other than
        /// FLAG_AND as OR, while _CheckPoint returns false for a value that is neither.
        /// </summary>
        private const int FLAG_OR = 0;
        private const int FLAG_AND = 1;

        /// <summary>
        /// マップ情報
        /// </summary>
        private MapData _MapData;

        /// <summary>
        /// 現在いる場所
        /// </summary>
        private MapPoint _CurrentPos;

        /// <summary>
        /// プレイヤーの位置を示すポイント
        /// </summary>
        private BitmapAnimationObj _MapPlayer;

        /// <summary>
        /// MapPointID is written back into this object on select, and the same object is passed to
        /// the GameScreen.
        /// </summary>
        private SaveData _SaveData;

        private MapRouteAnimation _MapAnimation;

        public MapScreen(SaveData save_data)
        {
            this._SaveData = save_data;
            this._MapData = DB.GetMapData(this._SaveData.MapKey);
            this.Camera.LimitRect = this._MapData.CameraLimit;

            var param = new QueueInitParameter();
            param.MotionList = 2;
            param.BitmapImageObj = 70;
            param.BitmapAnimationObj = 2;
            param.CircleMask = 1;
            param.StringDisplay = 3;

            DB.CreateInstance(this, param, true, false, false);

            _CurrentPos = _MapData.MapPoints[_SaveData.MapPointID];

            // Loaded before the map images below are created; Dispose unloads the same group.
            DataManager.LoadImage("img\\map");

            for (int i = 0; i < _MapData.Images.Length; i++)
            {
                var map_image_info = _MapData.Images[i];

                // An image with no Flags is always shown. Otherwise AND needs every listed flag
                // set, any other type needs at least one, and IsFlagReverse inverts the outcome.
                // Example: Flags {a, b} with AND, where a is set and b is not, gives is_exists
                // false, so the image is skipped; with IsFlagReverse it is shown.
                if (map_image_info.Flags != null)
                {
                    var is_exists = false;
                    if (map_image_info.FlagType == FLAG_AND)
                    {
                        is_exists = true;
                        foreach (var flag in map_image_info.Flags)
                        {
                            if (!_SaveData.Flags[flag])
                            {
                                is_exists = false;
                                break;
                            }
                        }
                    }
                    else
                    {
                        is_exists = false;
                        foreach (var flag in map_image_info.Flags)
                        {
                            if (_SaveData.Flags[flag])
                            {
                                is_exists = true;
                                break;
                            }
                        }
                    }

                    if (map_image_info.IsFlagReverse)
                    {
                        if (is_exists) continue;
                    }
                    else
                    {
                        if (!is_exists) continue;
                    }
                }

                BitmapObj obj = null;

                // Type picks a still image or an animation. The map Y is passed in the same
                // position that holds vertical placement elsewhere, where the marker keeps it in
                // Trans.Z.
                switch ((MapImageInfo.ImageType)map_image_info.Type)
                {
                    case MapImageInfo.ImageType.BitmapObj:
                        obj = DB.GetBitmapImageObj(DataManager.ImagesResource[map_image_info.ImageKey],
                            map_image_info.Position.X, 0, map_image_info.Position.Y, map_image_info.ZIndex, 1.0f);
                        break;

                    case MapImageInfo.ImageType.BitmapAnimationObj:
                        obj = DB.GetBitmapAnimationObj(DB.GetMotion(map_image_info.ImageKey),
                            map_image_info.Position.X, 0, map_image_info.Position.Y, map_image_info.ZIndex, 1.0f, false);
                        break;
                }

                this.Add(obj);
            }

            // The marker's motion comes from the first non-null entry in ChrDatas; later entries
            // are ignored.
            ChrInfo chr_info = null;
            for (int i = 0; i < _SaveData.ChrDatas.Length; i++)
            {
                if (_SaveData.ChrDatas[i] != null)
                {
                    chr_info = DataManager.ContentManager.Load<ChrInfo>("chr\\" + _SaveData.ChrDatas[i].ChrID);
                    break;
                }
            }

            _MapPlayer = DB.GetBitmapAnimationObj(DB.GetMotion(chr_info.MotionKey), 0, 0, 0, 4000, 1.0f, false);
            // Map points have X and Y, but the marker stores the vertical position in Trans.Z,
            // which the camera code reads as its Y.
            _MapPlayer.Trans.X = _CurrentPos.Position.X;
            _MapPlayer.Trans.Z = _CurrentPos.Position.Y;
            this.Add(_MapPlayer);

            _MapAnimation = new MapRouteAnimation(_MapPlayer);

            RenroZo.Sound.SoundController.Play(StringDB.sound_bgm_map);

            {
                // Input stays off until this mask raises Complete, which sets _IsInput.
                var open_mask = DB.GetCircleMask(new Vector2(640, 360), false);
                open_mask.Complete += new CircleMask.CompleteEventHandler(open_mask_Complete);
                this.Add(open_mask);
            }

            this.Add(DB.GetBitmapImageObj(DataManager.ImagesResource["/sys/controls/left_stick.png"], 170, 610, 0, 10000, 0.0f));
            this.Add(DB.GetBitmapImageObj(DataManager.ImagesResource["/sys/controls/right_stick.png"], 500, 610, 0, 10000, 0.0f));
            this.Add(DB.GetBitmapImageObj(DataManager.ImagesResource["/sys/controls/bt_a.png"], 810, 610, 0, 10000, 0.0f));

            {
                var string_display = DB.GetStringDisplay(DataManager.Fonts.Fonts[FontDB.FontType_Desc], DataManager.Strings["map_help1"], -1, StringDisplay.Align.Bottom, new Vector2(-360, -100), StringDisplay.Styles.Boader, Color.White);
                string_display.ZIndex = 99999;
                this.Add(string_display);

                string_display = DB.GetStringDisplay(DataManager.Fonts.Fonts[FontDB.FontType_Desc], DataManager.Strings["map_help2"], -1, StringDisplay.Align.Bottom, new Vector2(220, -100), StringDisplay.Styles.Boader, Color.White);
                string_display.ZIndex = 99999;
                this.Add(string_display);

                string_display = DB.GetStringDisplay(DataManager.Fonts.Fonts[FontDB.FontType_Desc], DataManager.Strings["map_help3"], -1, StringDisplay.Align.Bottom, new Vector2(0, -100), StringDisplay.Styles.Boader, Color.White);
                string_display.ZIndex = 99999;
                this.Add(string_display);
            }

            // Snaps the camera so the marker is centred at once, leaving Update only the easing.
            // Example: marker X 1000 with a view rect 1280 wide gives camera X 360.
            _CamPos2.X = (_MapPlayer.Trans.X - this.Camera.Trans.Rect.Width / 2);
            _CamPos2.Y = (_MapPlayer.Trans.Z - this.Camera.Trans.Rect.Height / 2);
            Camera.Trans.X = _CamPos2.X;
            Camera.Trans.Y = _CamPos2.Y;
        }

        private bool _IsInput;

        void open_mask_Complete(CircleMask sender)
        {
            _IsInput = true;
        }

        /// <summary>
        /// This screen is removed before the GameScreen for the chosen point's SceneName is added.
        /// </summary>
        void close_mask_Complete(CircleMask sender)
        {
            MenuController.RemoveScreen(this, true, true);
            MenuController.AddScreen(new GameScreen(_SaveData, _CurrentPos.SceneName));
        }

        /// <summary>
        /// Clears the manual camera offset whenever input is blocked, so during fades and marker
        /// moves the camera drifts back to the marker.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            if (!_IsInput)
            {
                _CamPos1 = Vector2.Zero;
                return;
            }
            if (_MapAnimation.IsMove)
            {
                _CamPos1 = Vector2.Zero;
                return;
            }

            // Uses the first gamepad that was connected, and falls back to player one when none
            // was.
            var gamepad_state = input.CurrentGamePadStates[(int)PlayerIndex.One];
            for (int i = 0; i < InputState.MaxInputs; i++)
            {
                if (input.GamePadWasConnected[i])
                {
                    gamepad_state = input.CurrentGamePadStates[i];
                    break;
                }
            }
            // The offset grows each frame the right stick is held and resets when it is released.
            // Y is negated so that stick-up pans upward on screen. Example: the stick fully right
            // for three frames gives _CamPos1.X = 30.
            if (gamepad_state.ThumbSticks.Right == Vector2.Zero)
            {
                _CamPos1 = Vector2.Zero;
            }
            else
            {
                _CamPos1.X += gamepad_state.ThumbSticks.Right.X * CAMERA_MOVE;
                _CamPos1.Y += gamepad_state.ThumbSticks.Right.Y * -CAMERA_MOVE;
            }

            // The else-if chain handles one direction per frame, with left checked first. A
            // missing or locked link leaves the position unchanged and plays no sound.
            if (input.IsMenuLeft(null))
            {
                if (_CheckPoint(_CurrentPos.PointLeft))
                {
                    _CurrentPos = _MapData.MapPoints[_CurrentPos.PointLeft];
                    RenroZo.Sound.SoundController.Play(StringDB.sound_effect_cursor31);

                    // _CurrentPos already holds the new point; the marker travels there over the
                    // following updates.
                    _MapAnimation.SetMovePoint(_CurrentPos.Position);
                }
            }
            else if (input.IsMenuRight(null))
            {
                if (_CheckPoint(_CurrentPos.PointRight))
                {
                    _CurrentPos = _MapData.MapPoints[_CurrentPos.PointRight];
                    RenroZo.Sound.SoundController.Play(StringDB.sound_effect_cursor31);

                    _MapAnimation.SetMovePoint(_CurrentPos.Position);
                }
            }
            else if (input.IsMenuUp(null))
            {
                if (_CheckPoint(_CurrentPos.PointTop))
                {
                    _CurrentPos = _MapData.MapPoints[_CurrentPos.PointTop];
                    RenroZo.Sound.SoundController.Play(StringDB.sound_effect_cursor31);

                    _MapAnimation.SetMovePoint(_CurrentPos.Position);
                }
            }
            else if (input.IsMenuDown(null))
            {
                if (_CheckPoint(_CurrentPos.PointBottom))
                {
                    _CurrentPos = _MapData.MapPoints[_CurrentPos.PointBottom];
                    RenroZo.Sound.SoundController.Play(StringDB.sound_effect_cursor31);

                    _MapAnimation.SetMovePoint(_CurrentPos.Position);
                }
            }

            if (input.IsMenuSelect(null))
            {
                // Stores the chosen point and blocks further input. The closing mask's Complete
                // handler then switches to the game scene.
                _SaveData.MapPointID = _CurrentPos.ID;
                RenroZo.Sound.SoundController.Play(StringDB.sound_effect_cursor33);
                RenroZo.Sound.SoundController.Stop(StringDB.sound_bgm_map, 1000, 0.0f, 0.0f, 0.0f);

                _IsInput = false;
                var close_mask = DB.GetCircleMask(new Vector2(640, 360), true);
                close_mask.Complete += new CircleMask.CompleteEventHandler(close_mask_Complete);
                this.Add(close_mask);
            }
        }

        /// <summary>
        /// A null key means no neighbour, and no Flags means the point is open. OR needs any listed
        /// flag set, AND needs all of them. With empty Flags, OR falls through to false while AND
        /// gives 0 == 0, true. Example: AND with {a, b, c} and two set gives 2 != 3, false.
        /// </summary>
        private bool _CheckPoint(string point_key)
        {
            if (point_key == null) return false;

            var map_point = _MapData.MapPoints[point_key];

            if (map_point.Flags == null) return true;

            if (map_point.FlagType == FLAG_OR)
            {
                for (int i = 0; i < map_point.Flags.Length; i++)
                {
                    var flag_id = map_point.Flags[i];
                    if (_SaveData.Flags[flag_id]) return true;
                }
            }
            else if (map_point.FlagType == FLAG_AND)
            {
                int flag_count = 0;
                for (int i = 0; i < map_point.Flags.Length; i++)
                {
                    var flag_id = map_point.Flags[i];
                    if (_SaveData.Flags[flag_id]) flag_count++;
                }

                return (flag_count == map_point.Flags.Length);
            }

            return false;
        }

        /// <summary>
        /// マップが動いた時のカメラ移動
        /// </summary>
        private Vector2 _CamPos1;
        /// <summary>
        /// プレイヤーの位置によるカメラのセンタ座標
        /// </summary>
        private Vector2 _CamPos2;

        const float CAMERA_MOVE = 10.0f;

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // The marker is updated before the target is computed, so the camera chases this
            // frame's position.
            _MapAnimation.Update(gameTime);

            // The target centres the marker in the view and adds the right-stick offset.
            _CamPos2.X = (_MapPlayer.Trans.X - this.Camera.Trans.Rect.Width / 2) + _CamPos1.X;
            _CamPos2.Y = (_MapPlayer.Trans.Z - this.Camera.Trans.Rect.Height / 2) + _CamPos1.Y;

            // Moves 20% of the remaining gap each update, so a gap of 100 becomes 80, then 64,
            // easing in without overshoot.
            Camera.Trans.X += (_CamPos2.X - Camera.Trans.X) * 0.2f;
            Camera.Trans.Y += (_CamPos2.Y - Camera.Trans.Y) * 0.2f;

            this.Camera.Update();
        }

        /// <summary>
        /// Releases the map image group loaded in the constructor.
        /// </summary>
        public override void Dispose()
        {
            RenroZo.Data.DataManager.UnLoadImage("img\\map");
        }

    }
}
