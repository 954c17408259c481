/*
 * Maps script command names to handler methods that an event script calls with an array of
 * ReturnValue arguments, each handler acting on the GameScreen given to the constructor.
 * GetDelegate turns a name into a delegate, the caller passes positional arguments, and the
 * handler reads them by index and type (Int, Float, String, Bool) before driving the screen's
 * camera, character controller, object database, save data, sound or menu stack. Several handlers
 * block their thread with Thread.Sleep or polling loops until input, saving or an on-screen
 * sequence finishes. The static IsActive flag is shared by every instance and is what lets
 * input_wait stop waiting.
 */
using System;
using System.Threading;
using Microsoft.Xna.Framework.GamerServices;
using RenroZo.Core;
using RenroZo.Menu;

namespace RenroZo.Event
{
    public class EventFunction
    {
        // -----デリゲートの追加-----
        // 引数 : ReturnValueの配列
        // args[n] : n番目の引数
        // 戻り値 : メインスレッドに返す値
        public delegate ReturnValue DelegateMethod(ReturnValue[] args);

        // デリゲートのリストを引数の名前から取得
        public DelegateMethod GetDelegate(string name)
        {
            // The lookup is a plain string switch, and each call creates a new delegate bound to
            // this instance. An unknown name returns null, so the caller must check for null
            // before invoking.
            switch (name)
            {
                // 時間制御系
                case "sleep": return new DelegateMethod(sleep);

                // ランダム
                case "random": return new DelegateMethod(random);

                // イベント余白(Update周期同期用)
                case "input_wait": return new DelegateMethod(input_wait);
                // Unlike input_wait, this wait does not check IsActive. It ends only when X or A
                // is pressed.
                case "buy_input_wait": return new DelegateMethod(buy_input_wait);
                
                // カメラ操作系
                case "move_camera_start_end": return new DelegateMethod(move_camera_start_end);
                case "move_camera_end": return new DelegateMethod(move_camera_end);
                case "move_camera_uid": return new DelegateMethod(move_camera_uid);
                case "shake_camera": return new DelegateMethod(shake_camera);

                // 表示物生成系(オブジェクト)
                case "add_chr": return new DelegateMethod(add_chr);
                case "remove_chr": return new DelegateMethod(remove_chr);
                case "remove_chr_all": return new DelegateMethod(remove_chr_all);
                case "set_chr_event": return new DelegateMethod(set_chr_event);
                case "set_chr_event_all": return new DelegateMethod(set_chr_event_all);

                // 環境設定
                case "set_move_limit_rect": return new DelegateMethod(set_move_limit_rect);
                case "set_camera_limit_rect": return new DelegateMethod(set_camera_limit_rect);

                case "add_image": return new DelegateMethod(add_image);
                case "add_boss_hp_bar": return new DelegateMethod(add_boss_hp_bar);
                case "add_trap": return new DelegateMethod(add_trap);
                case "add_mask": return new DelegateMethod(add_mask);
                case "remove_obj": return new DelegateMethod(remove_obj);
                case "add_animation": return new DelegateMethod(add_animation);
                case "add_effect": return new DelegateMethod(add_effect);
                case "add_operator": return new DelegateMethod(add_operator);
                case "add_players_operator": return new DelegateMethod(add_players_operator);
                case "add_weapon": return new DelegateMethod(add_weapon);
                case "add_drop_item": return new DelegateMethod(add_drop_item);
                case "set_defeat_event":return new DelegateMethod(set_defeat_event);
                case "set_operation":return new DelegateMethod(set_operation);
                case "add_particle_effect":return new DelegateMethod(add_particle_effect);

                case "game_screen_active":return new DelegateMethod(game_screen_active);
                case "game_screen_hidden": return new DelegateMethod(game_screen_hidden);

                case "regist_trap": return new DelegateMethod(regist_trap);
                case "regist_motion": return new DelegateMethod(regist_motion);
                case "regist_chr": return new DelegateMethod(regist_chr);

                case "show_map_screen":return new DelegateMethod(show_map_screen);
                case "show_title_screen": return new DelegateMethod(show_title_screen);
                case "show_scene_screen": return new DelegateMethod(show_scene_screen);

                case "set_flag": return new DelegateMethod(set_flag);

                case "sound_play": return new DelegateMethod(sound_play);
                case "sound_stop": return new DelegateMethod(sound_stop);
                case "sound_stop_all": return new DelegateMethod(sound_stop_all);

                case "show_title": return new DelegateMethod(show_title);
                case "show_msg": return new DelegateMethod(show_msg);

                case "set_current_event_area_active": return new DelegateMethod(set_current_event_area_active);
                case "set_player_camera_limit": return new DelegateMethod(set_player_camera_limit);

                case "set_animation_chr": return new DelegateMethod(set_animation_chr);
                case "jump_chr": return new DelegateMethod(jump_chr);
                case "set_animation" : return new DelegateMethod(set_animation);

                case "set_weapon": return new DelegateMethod(set_weapon);

                case "cond": return new DelegateMethod(cond);

                case "set_pos_players": return new DelegateMethod(set_pos_players);

                case "set_time": return new DelegateMethod(set_time);

                case "show_player_status": return new DelegateMethod(show_player_status);

                case "get_help_img": return new DelegateMethod(get_help_img);

                case "show_stage_bonus": return new DelegateMethod(show_stage_bonus);

                case "load_img": return new DelegateMethod(load_img);
                case "unload_img": return new DelegateMethod(unload_img);
                default: return null;
            }
        }

        // イベントの実行がアクティブかどうか
        public static bool IsActive;

        private RenroZo.Menu.Screen.GameScreen screen;

        public EventFunction(RenroZo.Menu.Screen.GameScreen screen)
        {
            // IsActive is static, so constructing any EventFunction turns it on for every
            // instance. Code elsewhere must clear it to release a blocked input_wait.
            IsActive = true;
            this.screen = screen;
        }

        public ReturnValue sleep(ReturnValue[] args)
        {
            int time = args[0].Int;
            // Blocks the thread running the event for args[0] milliseconds, which is how scripts
            // pace their steps.
            Thread.Sleep(time);
            return new ReturnValue();
        }
        public ReturnValue random(ReturnValue[] args)
        {
            int min = args[0].Int;
            int max = args[1].Int;
            return new ReturnValue() { Int = RenroZoMain.Random.Next(min, max) };
        }
        public ReturnValue input_wait(ReturnValue[] args)
        {
            // Polls once per millisecond until a menu-select input arrives or IsActive is cleared.
            // Either condition ends the wait.
            while (!InputState.Singleton.IsMenuSelect() && IsActive)
            {
                Thread.Sleep(1);
            }
            return new ReturnValue();
        }
        public ReturnValue buy_input_wait(ReturnValue[] args)
        {
            while (!InputState.Singleton.IsButtonPress(Microsoft.Xna.Framework.Input.Buttons.X)
                && !InputState.Singleton.IsButtonPress(Microsoft.Xna.Framework.Input.Buttons.A))
            {
                Thread.Sleep(1);
            }
            if (InputState.Singleton.IsButtonPress(Microsoft.Xna.Framework.Input.Buttons.X))
            {
                try
                {
                    // X opens the marketplace for the player who last pressed a button. If that
                    // fails with a privilege error, the sign-in guide is shown and the marketplace
                    // is tried once more. A second failure is ignored, and pressing A simply
                    // returns.
                    Guide.ShowMarketplace(InputState.Singleton.LastButtonPressPlayer);
                }
                catch (GamerPrivilegeException)
                {
                    Guide.ShowSignIn(4, true);
                    try
                    {
                        Guide.ShowMarketplace(InputState.Singleton.LastButtonPressPlayer);
                    }
                    catch (GamerPrivilegeException)
                    {

                    }
                }
            }
            return new ReturnValue();
        }
        public ReturnValue move_camera_start_end(ReturnValue[] args)
        {
            int time = args[0].Int;
            int start_x = args[1].Int;
            int start_y = args[2].Int;
            int end_x = args[3].Int;
            int end_y = args[4].Int;
            // Argument order is time, then start x/y, then end x/y. move_camera_end takes only the
            // destination and move_camera_uid takes a character.
            screen.CameraController.MoveCamera(time, start_x, start_y, end_x, end_y);
            return new ReturnValue();
        }
        public ReturnValue move_camera_end(ReturnValue[] args)
        {
            int time = args[0].Int;
            int end_x = args[1].Int;
            int end_y = args[2].Int;
            screen.CameraController.MoveCamera(time, end_x, end_y);
            return new ReturnValue();
        }
        public ReturnValue move_camera_uid(ReturnValue[] args)
        {
            int time = args[0].Int;
            string uid = args[1].String;
            // The uid must be a key already in ChrHash, such as one returned by add_chr.
            Display.BitmapCharacter chr = screen.ChrController.ChrHash[uid];
            screen.CameraController.MoveCamera(time, chr);
            return new ReturnValue();
        }
        public ReturnValue shake_camera(ReturnValue[] args)
        {
            int time = args[0].Int;
            float rad = args[1].Float;
            float power = args[2].Float;
            screen.CameraController.ShakeCamera(time, rad, power);
            return new ReturnValue();
        }
        public ReturnValue add_chr(ReturnValue[] args)
        {
            string name = args[0].String;
            int x = args[1].Int;
            int y = args[2].Int;
            int z = args[3].Int;
            string uid = args[4].String;
            // An empty uid becomes null before it is handed to AddChr.
            if (uid == "")
            {
                uid = null;
            }
            Display.BitmapCharacter chr = screen.DB.GetCharacter(name, Display.BitmapCharacter.ChrType.AI, x, y, z);
            screen.ChrController.AddChr(chr, uid);

            // The uid is read from the character after AddChr, so the script gets the id in effect
            // after registration. It can store that id for remove_chr or move_camera_uid.
            return new ReturnValue() { String = chr.ChrParam.UniqueId };
        }

        private void _remove_chr(string uid, bool is_quick)
        {
            Display.BitmapCharacter chr = screen.ChrController.ChrHash[uid];
            // A quick removal takes the character off immediately. Otherwise a dead character is
            // left alone and a living one goes through ApplyDefeat, which is what can trigger its
            // Defeat event set by set_chr_event.
            if (is_quick)
            {
                screen.ChrController.RemoveChr(chr);
                return;
            }
            if (!chr.isAlive)
            {
                return;
            }
            else
            {
                chr.ApplyDefeat();
            }
        }

        public ReturnValue remove_chr(ReturnValue[] args)
        {
            string uid = args[0].String;
            bool is_quick = args[1].Bool;
            _remove_chr(uid, is_quick);
            return new ReturnValue();
        }

        public ReturnValue remove_chr_all(ReturnValue[] args)
        {
            int group_id = args[0].Int;
            bool is_quick = args[1].Bool;

            // Scans every slot in Chrs and acts only on active characters whose GroupID matches.
            // Inactive slots in the same group are skipped.
            for (int i = 0; i < screen.ChrController.Chrs.Length; i++)
            {
                Display.BitmapCharacter chr = screen.ChrController.Chrs[i];
                if (chr.IsActive && chr.ChrParam.GroupID == group_id)
                {
                    _remove_chr(chr.ChrParam.UniqueId, is_quick);
                }
            }
            return new ReturnValue();
        }

        private void _set_chr_event(string uid, int event_mode, string event_name)
        {
            Display.BitmapCharacter chr = screen.ChrController.ChrHash[uid];
            // Only mode 0 (the defeat event) is handled. Any other event_mode is silently ignored.
            switch (event_mode)
            {
                case 0:
                    chr.Event.Defeat = event_name;
                    break;
            }
        }

        public ReturnValue set_chr_event(ReturnValue[] args)
        {
            string uid = args[0].String;
            int event_mode = args[1].Int;
            string event_name = args[2].String;
            _set_chr_event(uid, event_mode, event_name);
            return new ReturnValue();
        }

        public ReturnValue set_chr_event_all(ReturnValue[] args)
        {
            int group_id = args[0].Int;
            int event_mode = args[1].Int;
            string event_name = args[2].String;
            // Here an empty name is stored as null. set_chr_event passes the string through
            // unchanged.
            if (event_name == ""){
                event_name = null;
            }

            for (int i = 0; i < screen.ChrController.Chrs.Length; i++)
            {
                Display.BitmapCharacter chr = screen.ChrController.Chrs[i];
                if (chr.IsActive && chr.ChrParam.GroupID == group_id)
                {
                    _set_chr_event(chr.ChrParam.UniqueId, event_mode, event_name);
                }
            }
            return new ReturnValue();
        }

        public ReturnValue set_defeat_event(ReturnValue[] args)
        {
            string event_name = args[0].String;
            // Sets a single defeat event on the character controller, separate from the
            // per-character Defeat events.
            screen.ChrController.DefeatEvent = event_name;
            return new ReturnValue();
        }


        public ReturnValue set_move_limit_rect(ReturnValue[] args)
        {
            int x = args[0].Int;
            int y = args[1].Int;
            int w = args[2].Int;
            int h = args[3].Int;
            screen.SetMoveLimitRect(new Microsoft.Xna.Framework.Rectangle(x, y, w, h));
            return new ReturnValue();
        }
        public ReturnValue set_camera_limit_rect(ReturnValue[] args)
        {
            int time = args[0].Int;
            int x = args[1].Int;
            int y = args[2].Int;
            int w = args[3].Int;
            int h = args[4].Int;
            // The transition time comes first and is passed with the rectangle.
            // set_move_limit_rect has no time argument.
            screen.SetCameraLimitRect(time, new Microsoft.Xna.Framework.Rectangle(x, y, w, h));
            return new ReturnValue();
        }
        public ReturnValue add_image(ReturnValue[] args)
        {
            string imgname = args[0].String;

            int x = args[1].Int;
            int y = args[2].Int;
            int z = args[3].Int;
            int z_index = args[4].Int;
            float camera_weight = args[5].Float;
            string uid = args[6].String;

            // The image name is looked up in DataManager.ImagesResource, so it must already be
            // loaded there, for example through load_img.
            Display.BitmapObj obj = screen.DB.GetBitmapImageObj(Data.DataManager.ImagesResource[imgname], x, y, z, z_index, camera_weight);
            screen.ChrController.AddBitmapObj(obj, uid);
            return new ReturnValue();
        }
        public ReturnValue add_boss_hp_bar(ReturnValue[] args)
        {
            string target_uid = args[0].String;
            int pos_x = args[1].Int;
            int y = args[2].Int;
            string uid = args[3].String;
            // The target character must already be in ChrHash. The bar is registered under its own
            // uid, so remove_obj with that uid takes it away.
            Display.BitmapCharacter obj = screen.ChrController.ChrHash[target_uid];
            Display.BossHPBar bossbar = screen.DB.GetBossHPBar(obj, pos_x, y);
            screen.ChrController.AddBitmapObj(bossbar, uid);
            return new ReturnValue();
        }
        public ReturnValue add_trap(ReturnValue[] args)
        {
            string trap_name = args[0].String;

            int x = args[1].Int;
            int y = args[2].Int;
            int z = args[3].Int;
            Display.Trap trap = screen.DB.GetTrap(trap_name);
            // The trap from the database is positioned before being added, so it appears at x, y,
            // z from its first frame on screen.
            trap.Trans.X = x;
            trap.Trans.Y = y;
            trap.Trans.Z = z;

            screen.Add(trap);
            return new ReturnValue();
        }

        public ReturnValue add_mask(ReturnValue[] args)
        {
            int cx = args[0].Int;
            int cy = args[1].Int;
            bool is_out = args[2].Bool;
            Microsoft.Xna.Framework.Vector2 center = new Microsoft.Xna.Framework.Vector2(cx, cy);
            Display.CircleMask mask = screen.DB.GetCircleMask(center, is_out);
            screen.Add(mask);
            return new ReturnValue();
        }
        public ReturnValue remove_obj(ReturnValue[] args)
        {
            string uid = args[0].String;
            screen.ChrController.RemoveBitmapObj(uid);
            return new ReturnValue();
        }
        public ReturnValue show_player_status(ReturnValue[] args)
        {
            bool is_show = args[0].Bool;
            screen.IsShowPlayerStatus = is_show;
            return new ReturnValue();
        }

        public ReturnValue add_animation(ReturnValue[] args)
        {
            string motion = args[0].String;
            int x = args[1].Int;
            int y = args[2].Int;
            int z = args[3].Int;
            int z_index = args[4].Int;
            float camera_weight = args[5].Float;
            int frame_time = args[6].Int;
            string uid = args[7].String;

            Display.BitmapAnimationObj obj = screen.DB.GetBitmapAnimationObj(
                screen.DB.GetMotionFromCash(motion), x, y, z, z_index, camera_weight, false);
            // A positive frame_time sets FrameFactor to frame_time divided by 60; for example 30
            // gives 0.5 and 120 gives 2.0. Zero or a negative value keeps the factor set by
            // GetBitmapAnimationObj.
            if (frame_time > 0)
            {
                obj.FrameFactor = frame_time / 60.0f;
            }
            screen.ChrController.AddBitmapObj(obj, uid);
            return new ReturnValue();
        }

        public ReturnValue add_effect(ReturnValue[] args)
        {
            string effect = args[0].String;
            int x = args[1].Int;
            int y = args[2].Int;
            int z = args[3].Int;

            RenroZo.RSEffect.BitmapEffect eff = screen.DB.GetBitmapEffect(
                effect, x, y, z);
            // GetBitmapEffect can return null for an effect name, in which case nothing is added
            // and the script carries on.
            if (eff != null)
            {
                screen.Add(eff);
            }
            return new ReturnValue();
        }
        public ReturnValue add_operator(ReturnValue[] args)
        {
            string uid = args[0].String;
            float x = args[1].Float;
            float y = args[2].Float;
            string new_uid = args[3].String;

            // The operator is built for the character registered under uid and is stored as an
            // object under new_uid, not as a character.
            RenroZo.Character.CharacterOperator chr_op = screen.DB.GetCharacterOperator(
                screen.ChrController.ChrHash[uid],
                new Microsoft.Xna.Framework.Vector2(x, y)
                );
            screen.ChrController.AddBitmapObj(chr_op, new_uid);

            return new ReturnValue();
        }
        public ReturnValue add_players_operator(ReturnValue[] args)
        {
            float x = args[0].Float;
            float y = args[1].Float;
            string new_uid = args[2].String;

            RenroZo.Character.PlayersOperator pla_op = screen.DB.GetPlayersOperator(
                new Microsoft.Xna.Framework.Vector2(x, y)
                );
            // When GetPlayersOperator gives null, nothing is registered and new_uid stays unused.
            if (pla_op == null)
            {
                return new ReturnValue();
            }

            screen.ChrController.AddBitmapObj(pla_op, new_uid);
            return new ReturnValue();
        }

        public ReturnValue add_weapon(ReturnValue[] args)
        {
            string weapon = args[0].String;

            int x = args[1].Int;
            int y = args[2].Int;
            int z = args[3].Int;

            Display.Item.Weapon wpn = screen.DB.GetWeapon(weapon);
            wpn.Trans.X = x;
            wpn.Trans.Y = y;
            wpn.Trans.Z = z;
            // IsActiveItem is set true on the weapon fetched from the database before it is added
            // to the screen.
            wpn.IsActiveItem = true;

            // Launches the weapon upward with a vertical force of 30 and a horizontal force of -10
            // plus RenroZoMain.Random.Next(20). The random rotation speed makes each drop look
            // different.
            wpn.Force = new Microsoft.Xna.Framework.Vector3(-10 + RenroZoMain.Random.Next(20), 30, 0);
            wpn.SetRotSpeed(RenroZoMain.Random.Next(30, 60), false);

            screen.Add(wpn);
            return new ReturnValue();
        }
        public ReturnValue add_drop_item(ReturnValue[] args)
        {
            string item = args[0].String;

            int x = args[1].Int;
            int y = args[2].Int;
            int z = args[3].Int;

            Display.Item.DropItem dop_it = screen.DB.GetDropItem(item);
            dop_it.Trans.X = x;
            dop_it.Trans.Y = y;
            dop_it.Trans.Z = z;

            screen.Add(dop_it);
            return new ReturnValue();
        }
        public ReturnValue set_operation(ReturnValue[] args)
        {
            bool is_active = args[0].Bool;
            screen.ChrController.SetOperation(is_active);
            return new ReturnValue();
        }

        public ReturnValue add_particle_effect(ReturnValue[] args)
        {
            string e_path = args[0].String;

            int x = args[1].Int;
            int y = args[2].Int;
            int z = args[3].Int;

            // A null emitter for the path is skipped without error.
            RenroZo.RSEffect.Particle.PEmitter emitter                = screen.DB.GetPEmitter(e_path);
            if (emitter != null)
            {
                emitter.Trans.X = x;
                emitter.Trans.Y = y;
                emitter.Trans.Z = z;

                screen.Add(emitter);
            }
            return new ReturnValue();
        }
        public ReturnValue game_screen_active(ReturnValue[] args)
        {
            bool is_active = args[0].Bool;

            // Setting IsActive false is the same step the screen-change handlers use before
            // removing the screen.
            screen.IsActive = is_active;
            return new ReturnValue();
        }
        public ReturnValue game_screen_hidden(ReturnValue[] args)
        {
            bool is_hidden = args[0].Bool;

            screen.IsHidden = is_hidden;
            return new ReturnValue();
        }

        public ReturnValue regist_trap(ReturnValue[] args)
        {
            string key = args[0].String;
            screen.DB.RegistTrap(key);
            return new ReturnValue();
        }
        public ReturnValue regist_motion(ReturnValue[] args)
        {
            string key = args[0].String;
            // GetMotion is called only for its side effect of loading the motion. Its result is
            // discarded, so later GetMotionFromCash calls can find it.
            screen.DB.GetMotion(key);
            return new ReturnValue();
        }
        public ReturnValue regist_chr(ReturnValue[] args)
        {
            string key = args[0].String;
            screen.DB.RegistCharacter(key);
            return new ReturnValue();
        }

        public ReturnValue show_map_screen(ReturnValue[] args)
        {
            string map = args[0].String;
            string pointid = args[1].String;
            // Map key and point id are overwritten only when non-empty, so passing "" keeps the
            // values already in the save data.
            screen.IsShowPlayerStatus = false;

            if (map != "")
            {
                screen.SaveData.MapKey = map;
            }
            if (pointid != "")
            {
                screen.SaveData.MapPointID = pointid;
            }

            foreach (Display.PlayerObj pl in screen.ChrController.Players)
            {
                // Every player is healed to HP_MAX before the save, so the stored data always has
                // full HP.
                pl.ChrParam.HP = pl.ChrParam.HP_MAX;
            }
            // Shows the save-access animation at (640, 450) before saving starts.
            var obj = screen.DB.GetBitmapAnimationObj(
                screen.DB.GetMotionFromCash(RenroZo.Data.StringDB.hd_access_mot), 200000, 0, false);
            obj.Trans.X = 640;
            obj.Trans.Y = 450;
            obj.Trans.Z = 0;
            screen.Add(obj);

            // Order matters: pause, start the save, poll IsSaving every millisecond until done,
            // pause, deactivate and hide, pause, then swap screens. The GameScreen is removed only
            // after the save has finished.
            Thread.Sleep(500);
            RenroZoMain.SaveDataController.SaveGameData(screen.SaveData, screen.ChrController.Players);
            while (RenroZoMain.SaveDataController.IsSaving())
            {
                Thread.Sleep(1);
            }
            Thread.Sleep(500);
            screen.IsActive = false;
            screen.IsHidden = true;
            Thread.Sleep(500);
            Menu.MenuController.RemoveScreen(screen, true, true);
            // The new MapScreen receives the same SaveData object that was just saved and updated.
            Menu.MenuController.AddScreen(new Menu.Screen.MapScreen(screen.SaveData));
            return new ReturnValue();
        }
        public ReturnValue show_title_screen(ReturnValue[] args)
        {
            // コンテニューせず終了
            screen.IsShowPlayerStatus = false;

            // Same save-and-leave sequence as show_map_screen, but map fields and player HP are
            // not touched, and the next screen is GameStartScreen.
            var obj = screen.DB.GetBitmapAnimationObj(
                screen.DB.GetMotionFromCash(RenroZo.Data.StringDB.hd_access_mot), 200000, 0, false);
            obj.Trans.X = 640;
            obj.Trans.Y = 450;
            obj.Trans.Z = 0;
            screen.Add(obj);

            Thread.Sleep(500);
            RenroZoMain.SaveDataController.SaveGameData(screen.SaveData, screen.ChrController.Players);
            while (RenroZoMain.SaveDataController.IsSaving())
            {
                Thread.Sleep(1);
            }
            Thread.Sleep(500);

            screen.IsActive = false;
            screen.IsHidden = true;
            Thread.Sleep(500);
            Menu.MenuController.RemoveScreen(screen, true, true);
            Menu.MenuController.AddScreen(new Menu.Screen.GameStartScreen());

            return new ReturnValue();
        }

        public ReturnValue show_scene_screen(ReturnValue[] args)
        {
            string sceneid = args[0].String;
            screen.IsActive = false;
            screen.IsHidden = true;
            // FlushGameData gets SaveData by ref, so it may replace the screen's SaveData object.
            // The new GameScreen receives whatever is in that field afterwards.
            RenroZoMain.SaveDataController.FlushGameData(ref screen.SaveData, screen.ChrController.Players);
            Thread.Sleep(500);
            Menu.MenuController.RemoveScreen(screen, true, true);
            // There is no polling for a save here; the scene is replaced after one fixed 500 ms
            // pause.
            Menu.MenuController.AddScreen(new Menu.Screen.GameScreen(screen.SaveData, sceneid));
            return new ReturnValue();
        }

        public ReturnValue set_flag(ReturnValue[] args)
        {
            string flag = args[0].String;
            bool is_active = args[1].Bool;
            // Writing by key creates or overwrites the flag that cond and show_stage_bonus later
            // read.
            screen.SaveData.Flags[flag] = is_active;
            return new ReturnValue();
        }

        public ReturnValue sound_play(ReturnValue[] args)
        {
            string dir = args[0].String;
            int trans_time = args[1].Int;
            float volume = args[2].Float;
            float pitch = args[3].Float;
            float pan = args[4].Float;
            Sound.SoundController.Play(dir, trans_time, volume, pitch, pan);
            return new ReturnValue();
        }

        public ReturnValue sound_stop(ReturnValue[] args)
        {
            string dir = args[0].String;
            int trans_time = args[1].Int;
            float volume = args[2].Float;
            float pitch = args[3].Float;
            float pan = args[4].Float;
            // Stopping takes the same transition time, volume, pitch and pan parameters as
            // playing.
            Sound.SoundController.Stop(dir, trans_time, volume, pitch, pan);
            return new ReturnValue();
        }
        public ReturnValue sound_stop_all(ReturnValue[] args)
        {
            int trans_time = args[0].Int;
            float volume = args[1].Float;
            float pitch = args[2].Float;
            float pan = args[3].Float;
            Sound.SoundController.StopAll(trans_time, volume, pitch, pan);
            return new ReturnValue();
        }

        public ReturnValue show_title(ReturnValue[] args)
        {
            // The title text is looked up by the current stage's scene id and shown for 2000 with
            // the scene title font, centred.
            string title = Data.DataManager.Strings[screen.DB.CurrentStage.SceneID];

            Display.StringDisplay disp = screen.DB.GetStringDisplay(Data.DataManager.Fonts.Fonts[Data.FontDB.FontType_ScenceTitle],
                title, 2000,
                Display.StringDisplay.Align.Middle, Microsoft.Xna.Framework.Vector2.Zero,
                Display.StringDisplay.Styles.DropShadow, Microsoft.Xna.Framework.Color.White);
            screen.Add(disp);
            return new ReturnValue();
        }
        public ReturnValue show_msg(ReturnValue[] args)
        {
            string msg_key = args[0].String;
            int font = args[1].Int;
            int time = args[2].Int;
            int align = args[3].Int;
            int x = args[4].Int;
            int y = args[5].Int;

            string msg = Data.DataManager.Strings[msg_key];
            // The int align from the script is cast straight to the Align enum, and the font int
            // indexes Fonts.Fonts.
            Display.StringDisplay sd_msg = screen.DB.GetStringDisplay(
                Data.DataManager.Fonts.Fonts[font], msg, time,
                (Display.StringDisplay.Align)align,
                new Microsoft.Xna.Framework.Vector2(x, y), Display.StringDisplay.Styles.DropShadow, Microsoft.Xna.Framework.Color.White);

            // msg_key is used both as the string-table key and as the object uid, so remove_obj
            // with the same key removes the message.
            screen.ChrController.AddBitmapObj(sd_msg, msg_key);
            return new ReturnValue();
        }
        public ReturnValue set_current_event_area_active(ReturnValue[] args)
        {
            bool active = args[0].Bool;
            // With no current event area, the call does nothing.
            if (screen.EventItemController.CurrentEventArea == null)
            {
                return new ReturnValue();
            }
            screen.EventItemController.CurrentEventArea.IsActive = active;
            return new ReturnValue();
        }
        public ReturnValue set_player_camera_limit(ReturnValue[] args)
        {
            bool active = args[0].Bool;
            screen.ChrController.UsePlayerCameraLimit = active;
            return new ReturnValue();
        }
        public ReturnValue set_animation_chr(ReturnValue[] args)
        {
            string uid = args[0].String;
            int id = args[1].Int;
            int time = args[2].Int;
            var chr = screen.ChrController.ChrHash[uid];
            // The int id is cast directly to AnimationID.ID. The action queue is then set to WAIT
            // for time, so the pose holds for that time.
            chr.SetAnimation((Animation.AnimationID.ID)id);
            chr.CurrentActionQueue.Init(Character.ActionQueue.ActionType.WAIT, time);
            return new ReturnValue();
        }
        public ReturnValue jump_chr(ReturnValue[] args)
        {
            string uid = args[0].String;
            float powery = args[1].Float;
            var chr = screen.ChrController.ChrHash[uid];
            // Only vertical power comes from the script. The second Jump argument is fixed at 0.
            chr.Jump(powery, 0);
            return new ReturnValue();
        }
        public ReturnValue set_animation(ReturnValue[] args)
        {
            string uid = args[0].String;
            int id = args[1].Int;
            // The uid refers to an object registered through AddBitmapObj, such as one from
            // add_animation, not a ChrHash entry. The object is used as a BitmapAnimationObj.
            var obj = screen.ChrController.GetBitmapObj(uid);
            var anim = obj as Display.BitmapAnimationObj;
            anim.SetAnimation((Animation.AnimationID.ID)id);
            return new ReturnValue();
        }
        public ReturnValue set_weapon(ReturnValue[] args)
        {
            string chr_uid = args[0].String;
            string weapon_key = args[1].String;

            var chr = screen.ChrController.ChrHash[chr_uid];
            // Each call takes a new weapon from the database and gives it to the character.
            // Nothing is added to the screen as a loose item.
            Display.Item.Weapon wpn = screen.DB.GetWeapon(weapon_key);
            chr.SetWeapon(wpn);
            return new ReturnValue();
        }
        public ReturnValue cond(ReturnValue[] args)
        {
            string key = args[0].String;
            string evtname_true = args[1].String;
            string evtname_false = args[2].String;
            // Reads the flag by key and runs one of two named events through
            // EventItemController.Exec, which gives scripts their branching.
            if (screen.SaveData.Flags[key] == true)
            {
                screen.EventItemController.Exec(evtname_true);
            }
            else
            {
                screen.EventItemController.Exec(evtname_false);
            }
            return new ReturnValue();
        }
        public ReturnValue set_pos_players(ReturnValue[] args)
        {
            int cx = args[0].Int;
            int cy = args[1].Int;
            int cz = args[2].Int;

            // 座標をセットするプレイヤー
            RenroZo.Display.PlayerObj set_pos_player = null;
            // The first active player in array order is placed exactly at (cx, cy, cz). The code
            // expects at least one player to be active.
            for (int i = 0; i < screen.ChrController.Players.Length; i++)
            {
                RenroZo.Display.PlayerObj pla = screen.ChrController.Players[i];
                if (pla.IsActive)
                {
                    set_pos_player = pla;
                    break;
                }
            }

            set_pos_player.Trans.X = cx;
            set_pos_player.Trans.Y = cy;
            set_pos_player.Trans.Z = cz;

            for (int i = 0; i < screen.ChrController.Players.Length; i++)
            {
                RenroZo.Display.PlayerObj pla = screen.ChrController.Players[i];
                if (pla.IsActive && set_pos_player != pla)
                {
                    // ちょっとずらしておく
                    pla.Trans.X = cx + i * 40;
                    pla.Trans.Y = cy;
                    pla.Trans.Z = cz + RenroZoMain.Random.Next(-20, 20);
                }
            }
            return new ReturnValue();
        }
        public ReturnValue set_time(ReturnValue[] args)
        {
            float start_time = args[0].Float;
            float end_time = args[1].Float;
            float scale_time = args[2].Float;
            float scale = args[3].Float;

            // All four timing values are passed unchanged to the global TimeManager, so the change
            // affects the whole game, not only this screen.
            Animation.TimeManager.SetTime(start_time, end_time, scale_time, scale);

            return new ReturnValue();
        }
        public ReturnValue show_stage_bonus(ReturnValue[] args)
        {
            string flag = args[0].String;

            int get_point = args[1].Int;

            if (screen.SaveData.Flags[flag] == true)
            {
                //フラグが立っていればポイントが1/10
                get_point = (int)(get_point * 0.1f);
            }

            var st_bonus = screen.DB.GetStageBonus(screen.ChrController.Players, screen.ChrController.PlayerCount, get_point);
            screen.Add(st_bonus);
            
            // ボーナス画面表示が終了するまで待つ。
            while (!st_bonus.IsComplete)
            {
                Thread.Sleep(1);
            }
            return new ReturnValue();
        }

        public ReturnValue get_help_img(ReturnValue[] args)
        {
            // Returns a path that a script can pass to other image commands. It is built from the
            // current DataManager.Lang value, so each language has its own help image.
            return new ReturnValue()
            {
                String = "/sys/controls/help_" + Data.DataManager.Lang + ".png"
            };
        }
        public ReturnValue load_img(ReturnValue[] args)
        {
            string img = args[0].String;
            // Loads by name into DataManager. unload_img with the same name releases it.
            Data.DataManager.LoadImage(img);
            return new ReturnValue();
        }
        public ReturnValue unload_img(ReturnValue[] args)
        {
            string img = args[0].String;
            Data.DataManager.UnLoadImage(img);
            return new ReturnValue();
        }



    }
}
