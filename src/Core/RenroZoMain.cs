using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using RenroZo.Data;
using RenroZo.Display;
using RenroZo.Menu;
using RenroZo.Sound;
using RenroZo.Animation;
using RenroZo.Menu.Screen;
using RenroZo.RSDebug;
using RenroZo.Event;
using RenroZo.Character;

namespace RenroZo.Core
{
    /// <summary>
    /// This is the main type for your game.
    /// </summary>
    public class RenroZoMain : Game
    {
        private Graphics _Graphics;
        private ContentManager _Content;

        public static float TotalFrame = 0;
        private InputState _InputState;
        public static RenroZoMain Singleton;
        public static Random Random;
        public static SaveDataController SaveDataController;

        public RenroZoMain()
        {
            // Only one instance may exist, because the static Singleton is what ExitGame and other
            // static callers reach; a second construction throws rather than replacing it.
            if (Singleton != null)
            {
                throw new Exception("２回初期化が呼び出されました");
            }

            Singleton = this;

            // GamerServicesComponent has to be in Components before Initialize runs so that it is
            // initialized along with the game.
            Components.Add(new GamerServicesComponent(this));

            Random = new Random();

            _Content = new ContentManager(Services, "Content");

            Exiting += RenroZoMain_Exiting;

            // The Graphics wrapper is built here rather than in LoadContent because the display
            // size has to be set before the device is created.
            _Graphics = new Graphics(this, _Content);
            _Graphics.SetDisplaySize(1280, 720);
        }

        private void RenroZoMain_Exiting(object sender, EventArgs e)
        {
            // Event processing is turned off first so that no event runs against items that are
            // disposed in the loop below.
            EventFunction.IsActive = false;

            // Only BitmapScreens own an EventItemController, and it may be null on screens that
            // never created one.
            foreach (ScreenBase item in RenroZo.Menu.MenuController.Screens)
            {
                if (item is BitmapScreen)
                {
                    BitmapScreen bitmapScreen = item as BitmapScreen;

                    if (bitmapScreen.EventItemController != null)
                    {
                        bitmapScreen.EventItemController.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            //描画クラスの初期化
            _Graphics.LoadContent();
            // The order matters: string, sound and menu setup run before DataManager and the
            // player list, and the start screen is added last because its constructor loads data
            // through all of them.
            StringDB.Init();
            // サウンドコントローラーを初期化
            SoundController.Init(_Content);
            // メニューを初期化
            MenuController.Init(_Content, _Graphics);
            DataManager.Init(_Content);
            PlayerController.Init();
            SaveDataController = new SaveDataController();

            _InputState = new InputState();
            // The start screen is chosen by the configured name; any unknown name throws, so a
            // typo in the data stops the game at startup instead of leaving an empty screen stack.
            MemoryChecker.Init(DataManager.ImagesResource, Point.Zero);
            _AddStartScreen();
        }

        private void _AddStartScreen()
        {
            SaveData saveData;

            switch (DataManager.StartScreen)
            {
                case "GameScreen":
                    // This is a direct jump into play for testing: slot 0 with only player 1 using
                    // the first hero in ChrKeyList.
                    saveData = new SaveData(0);
                    saveData.MapKey = "map\\world";
                    saveData.MapPointID = "0";
                    saveData.ChrDatas[0] = new ChrData(DataManager.ContentManager.Load<RenroZo.LoaderInfo.ChrInfo>(PlayerController.ChrKeyList[0]));

                    MenuController.AddScreen(new GameScreen(saveData, DataManager.StartScene));

                    break;
                case "GameStartScreen":
                    MenuController.AddScreen(new GameStartScreen());

                    break;
                case "StartCreditScreen":
                    MenuController.AddScreen(new StartCreditScreen());

                    break;
                case "ChrSelectScreen":
                    MenuController.AddScreen(new ChrSelectScreen(0));

                    break;
                case "TestScreen":
                    MenuController.AddScreen(new TestScreen());

                    break;
                default:
                    throw new Exception("error DataManager.StartScreen = [" + DataManager.StartScreen + "]");
            }
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// game-specific content.
        /// </summary>
        protected override void UnloadContent()
        {
            _Content.Unload();
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            TimeManager.Update(gameTime);
            // TotalFrame advances by the time scale rather than by 1, so it counts scaled frames
            // and stays fractional under slow motion.
            TotalFrame += TimeManager.Scale;

            // サウンド
            SoundController.Update(gameTime);
            // 入力処理

            _InputState.Update();

            // Only the current screen receives input, but every active screen in the stack is
            // updated; inactive screens stay frozen, and null slots are skipped.
            if (MenuController.CurrentScreen != null && MenuController.CurrentScreen.IsActive)
            {
                MenuController.CurrentScreen.HandleInput(_InputState);
            }

            for (int i = 0; i < MenuController.Screens.Length; i++)
            {
                ScreenBase screen = MenuController.Screens[i];

                if (screen != null && screen.IsActive)
                {
                    screen.Update(gameTime);
                }
            }

            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            _Graphics.GraphicsDevice.Clear(Color.Black);

            // Screens are drawn in stack order, so later screens paint over earlier ones; IsHidden
            // controls only drawing, independent of IsActive.
            for (int i = 0; i < MenuController.Screens.Length; i++)
            {
                ScreenBase screen = MenuController.Screens[i];

                if (screen != null && !screen.IsHidden)
                {
                    screen.Draw();
                }
            }

            base.Draw(gameTime);
        }

        public static void ExitGame()
        {
            Singleton.Exit();
        }
    }
}
