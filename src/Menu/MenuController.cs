/*
 * Keeps the menu screens in a fixed static array of three slots and tracks which one has focus.
 * Init must run before any other call. AddScreen puts a screen in the first free slot and focuses
 * it; RemoveScreen clears its slot, optionally disposes it, moves focus to the last remaining
 * screen, and shifts the array so the screens stay packed at the front.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using RenroZo.Menu.Screen;
using RenroZo.Display;

namespace RenroZo.Menu
{
    public class MenuController
    {
        /// <summary>スクリーン群</summary>
        public static ScreenBase[] Screens;
        /// <summary>フォーカスがあたっているスクリーン</summary>
        public static ScreenBase CurrentScreen;

        /// <summary>リソース管理</summary>
        static ContentManager _ContentManager;
        /// <summary>グラフィックデバイスの保持・管理</summary>
        static Graphics _Graphics;

        public MenuController()
        {
            // Only static members are meant to be used; any attempt to construct an instance
            // throws.
            throw new Exception("コンストラクタを作成できません");
        }

        /// <summary>
        /// メニューコントローラを初期化する
        /// </summary>
        public static void Init(ContentManager content, Graphics graphics)
        {
            Screens = new ScreenBase[3];
            _ContentManager = content;
            _Graphics = graphics;
        }

        /// <summary>
        /// リソース管理を取得する
        /// </summary>
        public static ContentManager ContentManager
        {
            get { return _ContentManager; }
        }

        /// <summary>
        /// グラフィックデバイスの保持・管理を取得する
        /// </summary>
        public static Graphics Graphics
        {
            get { return _Graphics; }
        }

        /// <summary>
        /// スクリーンを登録する。一番後ろの表示された
        /// </summary>
        /// <param name="screen"></param>
        public static void AddScreen(ScreenBase screen)
        {
            // Focus moves to the new screen before the search for a free slot, so it is already
            // current when the array is full and the exception is thrown.
            CurrentScreen = screen;
            for (int i = 0; i < Screens.Length; i++)
            {
                if (Screens[i] == null)
                {
                    Screens[i] = screen;
                    return;
                }
            }
            throw new Exception("スクリーンの数が[" + Screens.Length + "]を超えています");
        }

        /// <summary>
        /// スクリーンを削除する
        /// </summary>
        /// <param name="screen">スクリーンのインスタンス</param>
        /// <param name="is_dispose">Dispose処理を実行するか</param>
        /// <param name="use_gc">ガベージコレクションを実行するか</param>
        public static void RemoveScreen(ScreenBase screen, bool is_dispose = false, bool use_gc = false)
        {
            bool is_remove = false;
            for (int i = 0; i < Screens.Length; i++)
            {
                var s = Screens[i];
                if (s == screen)
                {
                    Screens[i] = null;
                    // CloseAfter runs on every removal; Dispose runs only when requested.
                    screen.CloseAfter();
                    if(is_dispose)screen.Dispose();
                    is_remove = true;
                    break;
                }
            }

            // A screen that is not registered is ignored, and the GC request is skipped with it.
            if (!is_remove) return;

            if (CurrentScreen == screen)
            {
                CurrentScreen = null;
                // The new focus is the highest-indexed screen still present, which is the most
                // recently added one while the array is packed.
                for (int i = Screens.Length -1 ; i >= 0; i--)
                {
                    var s = Screens[i];
                    if (s != null)
                    {
                        CurrentScreen = s;
                        break;
                    }
                }
            }

            // A single pass closes the gap left by one removal: [null, B, C] becomes [B, null, C]
            // and then [B, C, null].
            for (int i = 0; i < Screens.Length - 1; i++)
            {
                if (Screens[i] == null)
                {
                    Screens[i] = Screens[i + 1];
                    Screens[i + 1] = null;
                }
            }

            if (use_gc)
            {
                // Two collections are forced back to back when the caller asks for it.
                GC.Collect();
                GC.Collect();
            }
        }
    }
}
