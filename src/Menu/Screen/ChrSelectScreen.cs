/*
 * Character select screen for up to four gamepads. The constructor loads images, builds the
 * background, an opening circle mask, hidden player icons and intro objects, and starts the select
 * music; input is ignored until the opening mask completes. Each pad joins with select, cycles
 * characters with left and right, confirms with select and undoes a confirmation with cancel. Once
 * every joined pad has confirmed, a closing mask runs, and when it completes this screen is
 * replaced by a GameScreen built from the choices. Update brings the intro objects in one by one
 * on a millisecond timer and eases them toward their targets.
 */
using Microsoft.Xna.Framework;
using RenroZo.Character;
using RenroZo.Data;
using RenroZo.Display;
using RenroZo.LoaderInfo;
using RenroZo.RSEffect.Particle;
using RenroZo.Sound;

namespace RenroZo.Menu.Screen
{
    class ChrSelectScreen : BitmapScreen
    {
        private ChrInfo[] _ChrInfos;
        private int[] _SelectIndexList;

        private bool[] _EntryList;
        private bool[] _ApplyList;

        private int _EntryCount;
        private int _SelectedCount;

        private int _SaveIndex;

        private bool _IsSelectComplete;

        // プレイヤーアイコン

        private BitmapImageObj[] _PlayerIcons;
        private float[] _PlayerIconPos;

        // 演出

        private BitmapObj[] _Bitmaps;
        private int[] _SelectCountList;
        private Vector2[] _AnimPosList;
        private int[] _AnimStartTimeList;

        private int _CurrentTime;
        private bool _IsOperation; // 操作可能かどうか

        public ChrSelectScreen(int save_index)
        {
            // 画像読み込み
            DataManager.LoadImage("img\\chr_select");

            // セーブインデックス
            _SaveIndex = save_index;

            // Object counts per kind handed to DB.CreateInstance, which is called before any of
            // the DB.Get calls below.
            QueueInitParameter queueInitParameter = new QueueInitParameter();

            queueInitParameter.BitmapImageObj = 10;
            queueInitParameter.BitmapAnimationObj = 4;
            queueInitParameter.CircleMask = 1;
            queueInitParameter.BitmapParticle = 80;
            queueInitParameter.PEmitter = 1;
            queueInitParameter.StringDisplay = 4;

            DB.CreateInstance(this, queueInitParameter, true, false, true);

            _ChrInfos = new ChrInfo[PlayerController.ChrKeyList.Length];

            for (int i = 0; i < _ChrInfos.Length; i++)
            {
                _ChrInfos[i] = DataManager.ContentManager.Load<ChrInfo>(PlayerController.ChrKeyList[i]);
            }

            // Each pad starts on the character that matches its own number; the per-character
            // counters and icon positions are sized for four characters.
            _SelectIndexList = new int[] { 0, 1, 2, 3 };
            _SelectCountList = new int[4];

            _EntryList = new bool[4];
            _ApplyList = new bool[4];
            
            // 背景
            Add(DB.GetBitmapImageObj(DataManager.ImagesResource["/chr_select/back.png"], 640, 0, 720, 0, 0));

            // The opening mask's Complete handler is what first enables input.
            CircleMask open_mask = DB.GetCircleMask(new Vector2(640, 360), false);

            open_mask.Complete += open_mask_Complete;

            Add(open_mask);

            // プレイヤーアイコン

            _PlayerIcons = new BitmapImageObj[] { 
                DB.GetBitmapImageObj(DataManager.ImagesResource["/sys/other/player_icon/1.png"], 0, 140, 0, 10000, 0f),
                DB.GetBitmapImageObj(DataManager.ImagesResource["/sys/other/player_icon/2.png"], 0, 140, 0, 10000, 0f),
                DB.GetBitmapImageObj(DataManager.ImagesResource["/sys/other/player_icon/3.png"], 0, 140, 0, 10000, 0f),
                DB.GetBitmapImageObj(DataManager.ImagesResource["/sys/other/player_icon/4.png"], 0, 140, 0, 10000, 0f) };

            for (int i = 0; i < _PlayerIcons.Length; i++)
            {
                BitmapImageObj bitmap = _PlayerIcons[i];

                Add(bitmap);
                // Icons are added but kept inactive; _RefreshPlayerIcon shows one only after its
                // pad has joined.
                bitmap.IsActive = false;
            }

            // Horizontal centre of the icon group for each character index.
            _PlayerIconPos = new float[] { 260, 540, 790, 1040 };

            // パーティクル

            DB.RegistPEmitter("effect\\title_eff1");

            PEmitter p_emitter = DB.GetPEmitter("effect\\title_eff1");

            p_emitter.Trans.X = 1540;
            p_emitter.Trans.Y = 630;

            // Intro objects; each index lines up with _AnimPosList for its target position and
            // _AnimStartTimeList for its start time.
            _Bitmaps = new BitmapObj[] { 
                p_emitter, 
                DB.GetBitmapImageObj(DataManager.ImagesResource["/chr_select/select_character.png"], 640, 620, 0, 10000, 0),
                DB.GetBitmapImageObj(DataManager.ImagesResource["/chr_select/c012.png"], 640, 620, 0, 1000, 0),
                DB.GetBitmapImageObj(DataManager.ImagesResource["/chr_select/c018.png"], 640, 620, 0, 1000, 0),
                DB.GetBitmapImageObj(DataManager.ImagesResource["/chr_select/c013.png"], 640, 620, 0, 1000, 0),
                DB.GetBitmapImageObj(DataManager.ImagesResource["/chr_select/c014.png"], 640, 620, 0, 1000, 0)};

            for (int i = 0; i < _Bitmaps.Length; i++)
            {
                Add(_Bitmaps[i]);
                // Hidden until Update reaches its start time.
                _Bitmaps[i].IsActive = false;
            }

            // アニメーション

            _AnimPosList = new Vector2[] {new Vector2(1540, 630),
                new Vector2(640, 580),
                new Vector2(260, 620),
                new Vector2(510, 620),
                new Vector2(790, 620),
                new Vector2(1040, 620),};

            // Milliseconds after the screen starts at which each intro object appears: the emitter
            // at 100, the heading at 400, then one portrait every 100 ms.
            _AnimStartTimeList = new int[] { 100, 400, 500, 600, 700, 800 };

            // 文字列

            StringDisplay s_display = DB.GetStringDisplay(DataManager.Fonts.Fonts[FontDB.FontType_Desc], DataManager.Strings["chr_select"], -1, StringDisplay.Align.Middle, new Vector2(0, 120), StringDisplay.Styles.DropShadow, Color.White);
            s_display.ZIndex = 90000;
            Add(s_display);

            SoundController.Play(StringDB.sound_bgm_chr_select);
        }

        public override void HandleInput(InputState input)
        {
            // False until the opening mask completes and again once selection is finished, so no
            // pad can change anything during either animation.
            if (!_IsOperation)
            {
                // 演出中には操作不能にする
                return;
            }

            for (int i = 0; i < 4; i++)
            {
                PlayerIndex playerIndex = (PlayerIndex)i;

                if (_EntryList[i])
                {
                    // A confirmed pad only listens for cancel, which lowers the confirmed count
                    // and unlocks its choice.
                    if (_ApplyList[i])
                    {
                        // キャンセル処理
                        if (input.IsMenuCancel(playerIndex))
                        {
                            _SelectedCount--;
                            SoundController.Play(StringDB.sound_effect_cursor29);
                            _ApplyList[i] = false;
                        }
                    }
                    else
                    {
                        // キャラクター変更

                        int before_index = _SelectIndexList[i];
                        bool changed = false;

                        // Left and right wrap around the character list: left from 0 goes to the
                        // last index, and right from the last index goes back to 0.
                        if (input.IsMenuLeft(playerIndex))
                        {
                            _SelectIndexList[i]--;

                            if (_SelectIndexList[i] < 0)
                            {
                                _SelectIndexList[i] = _ChrInfos.Length - 1;
                            }

                            changed = true;
                        }
                        else if (input.IsMenuRight(playerIndex))
                        {
                            _SelectIndexList[i]++;

                            if (_SelectIndexList[i] >= _ChrInfos.Length)
                            {
                                _SelectIndexList[i] = 0;
                            }

                            changed = true;
                        }

                        if (changed)
                        {
                            // Moves this pad from the old character's count to the new one so the
                            // icon groups are laid out again.
                            _SelectCountList[before_index]--;
                            _SelectCountList[_SelectIndexList[i]]++;

                            _RefreshPlayerIcon();

                            SoundController.Play(StringDB.sound_effect_cursor31);
                        }

                        if (input.IsMenuSelect(playerIndex))
                        {
                            _SelectedCount++;
                            SoundController.Play(StringDB.sound_effect_cursor33);
                            _ApplyList[i] = true;
                        }
                    }
                }
                else
                {
                    // 参加処理

                    if (input.IsMenuSelect(playerIndex))
                    {
                        // Joining adds to the entry count and to the count of the character the
                        // pad is on, which starts as its own number.
                        _EntryList[i] = true;
                        _EntryCount++;
                        _SelectCountList[_SelectIndexList[i]]++;
                        _RefreshPlayerIcon();
                        SoundController.Play(StringDB.sound_effect_cursor33);
                    }

                }
            }

            // Starts the closing mask only when at least one pad has confirmed and every joined
            // pad has; the flag makes this happen once.
            if (_SelectedCount > 0 && _SelectedCount == _EntryCount && !_IsSelectComplete)
            {
                _IsSelectComplete = true;
                _IsOperation = false;

                CircleMask mask = DB.GetCircleMask(new Vector2(640, 360), true);

                mask.Complete += mask_Complete;

                Add(mask);
            }
        }

        private void _RefreshPlayerIcon()
        {
            for (int i = 0; i < _PlayerIcons.Length; i++)
            {
                BitmapImageObj icon = _PlayerIcons[i];

                icon.IsActive = _EntryList[i];

                if (icon.IsActive)
                {
                    int select_index = _SelectIndexList[i];

                    // How many other joined pads are on the same character; it decides how far the
                    // group is shifted left.
                    int select_count = _SelectCountList[select_index] - 1;
                    float base_x = _PlayerIconPos[select_index];

                    int current_index = 0;
                    int c_index = 0;

                    // current_index ends up as the number of joined pads before this one on the
                    // same character, giving its place within the group.
                    for (int j = 0; j < _PlayerIcons.Length; j++)
                    {
                        BitmapImageObj icon_2 = _PlayerIcons[j];
                        int compare_index = _SelectIndexList[j];

                        if (icon == icon_2)
                        {
                            current_index = c_index;
                        }
                        else if (select_index == compare_index && _EntryList[j])
                        {
                            c_index++;
                        }

                    }

                    // Icons sit 70 apart, centred on the character's position: pads 0 and 2 both
                    // on character 1 (base 540) give select_count 1, so pad 0 lands at 505 and pad
                    // 2 at 575.
                    icon.Trans.X = base_x - 70 * select_count / 2f + 70 * current_index;
                }
            }
        }

        private void open_mask_Complete(CircleMask sender)
        {
            _IsOperation = true;
        }

        /// <summary>
        /// 円形マスクの演出終了
        /// </summary>
        private void mask_Complete(CircleMask sender)
        {
            // This screen is removed first, then the save data is built from the choices.
            MenuController.RemoveScreen(this, true, true);

            SaveData saveData = new SaveData(_SaveIndex);
            saveData.MapKey = "map\\world";
            saveData.MapPointID = "0";
            
            for (int i = 0; i < 4; i++)
            {
                if (_EntryList[i])
                {
                    // Only joined pads get a character; the other slots are not set here.
                    saveData.ChrDatas[i] = new ChrData(_ChrInfos[_SelectIndexList[i]]);
                }
            }

            MenuController.AddScreen(new GameScreen(saveData,DataManager.StartScene));

            // The select music is stopped after the GameScreen has been added.
            SoundController.Stop(StringDB.sound_bgm_chr_select, 1000);
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // Unlike ShakeController, this timer is not scaled by TimeManager.Scale.
            _CurrentTime += gameTime.ElapsedGameTime.Milliseconds;

            for (int i = 0; i < _Bitmaps.Length; i++)
            {
                int anim_time = _AnimStartTimeList[i];

                if (anim_time <= _CurrentTime)
                {
                    BitmapObj bitmap = _Bitmaps[i];

                    // Once its start time has passed, an object stays active and keeps easing
                    // every update.
                    bitmap.IsActive = true;

                    Vector2 pos = _AnimPosList[i];

                    // Moves 30% of the remaining distance on each update, so a start x of 640 with
                    // target 260 goes to 526 on the first step.
                    bitmap.Trans.X += (pos.X - bitmap.Trans.X) * 0.3f;
                    bitmap.Trans.Y += (pos.Y - bitmap.Trans.Y) * 0.3f;
                }
            }
        }

        public override void Dispose()
        {
            base.Dispose();

            // 画像解放
            DataManager.UnLoadImage("img\\chr_select");
        }
    }
}
