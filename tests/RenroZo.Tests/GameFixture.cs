using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using RenroZo.Core;
using RenroZo.Data;
using RenroZo.Display;
using RenroZo.LoaderInfo;
using RenroZo.Menu;
using RenroZo.Menu.Screen;
using Xunit;
using Xunit.Abstractions;

[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: TestCollectionOrderer("RenroZo.Tests.ExitLast", "RenroZo.Tests")]

namespace RenroZo.Tests
{
    /// <summary>
    /// The one game of the test run (RenroZoMain allows one instance), run frame by frame in its
    /// own window, with its saves in a temporary data folder. The collections share it, one after
    /// another, and the "exit" collection, which ends it, runs last.
    /// </summary>
    public class GameFixture
    {
        public static readonly string DataFolder = Path.Combine(Path.GetTempPath(), "renrozo-tests-" + Guid.NewGuid().ToString("N"));
        public static readonly RenroZoMain Game = Start();

        static GameFixture()
        {
        }

        private static RenroZoMain Start()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", DataFolder);
            RenroZoMain game = new RenroZoMain();
            game.RunOneFrame();
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => Directory.Delete(DataFolder, true);
            return game;
        }

        // The platform's run loop does the GL work that loading threads hand to the main thread;
        // RunOneFrame does not, so a frame here does it as that loop does.
        private static readonly MethodInfo RunUIThreadWork = typeof(Game).Assembly.GetType("Microsoft.Xna.Framework.Threading").GetMethod("Run", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);

        /// <summary>Runs the game's own loop for the given number of frames.</summary>
        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                RunUIThreadWork.Invoke(null, null);
                Game.RunOneFrame();
            }
        }

        /// <summary>Runs frames until the condition holds; fails after max frames.</summary>
        public void Until(Func<bool> condition, int max = 1200)
        {
            for (int i = 0; i < max && !condition(); i++)
            {
                Frames(1);
            }
            Assert.True(condition(), "condition not reached in " + max + " frames; screens: " + string.Join(", ", (object[])MenuController.Screens));
        }

        /// <summary>
        /// A press of one key on every player's keyboard, or on one player's, handed to the
        /// current screen as the game hands it input, then one frame.
        /// </summary>
        public void Press(Keys key, PlayerIndex? only = null)
        {
            InputState input = InputState.Singleton;
            for (int i = 0; i < InputState.MaxInputs; i++)
            {
                bool on = only == null || (int)only == i;
                input.LastKeyboardStates[i] = new KeyboardState();
                input.LastGamePadStates[i] = new GamePadState();
                input.CurrentKeyboardStates[i] = on ? new KeyboardState(key) : new KeyboardState();
                input.CurrentGamePadStates[i] = new GamePadState();
            }
            InputFrame();
        }

        /// <summary>
        /// Hands the states set in InputState to the current screen as the game does, then runs a
        /// frame in which the game reads no other input (it would read the real, idle devices).
        /// </summary>
        private void InputFrame()
        {
            ScreenBase screen = MenuController.CurrentScreen;
            if (screen != null && screen.IsActive)
            {
                screen.HandleInput(InputState.Singleton);
            }
            screen = MenuController.CurrentScreen;
            MenuController.CurrentScreen = null;
            Frames(1);
            if (MenuController.CurrentScreen == null)
            {
                MenuController.CurrentScreen = Array.IndexOf(MenuController.Screens, screen) >= 0 ? screen : MenuController.Screens.LastOrDefault(s => s != null);
            }
        }

        private readonly GamePadState[] _Pads = new GamePadState[InputState.MaxInputs];

        /// <summary>
        /// One frame of one player's pad (buttons held and sticks), handed to the current screen
        /// as the game hands it input; a button counts as pressed when the previous call did not
        /// hold it.
        /// </summary>
        public void Pad(PlayerIndex player, Buttons buttons, Vector2 left = default, Vector2 right = default)
        {
            InputState input = InputState.Singleton;
            for (int i = 0; i < InputState.MaxInputs; i++)
            {
                input.LastKeyboardStates[i] = input.CurrentKeyboardStates[i] = new KeyboardState();
                input.LastGamePadStates[i] = _Pads[i];
                _Pads[i] = i == (int)player ? new GamePadState(left, right, 0, 0, buttons) : new GamePadState();
                input.CurrentGamePadStates[i] = _Pads[i];
            }
            InputFrame();
        }

        /// <summary>The first screen of the stack of the given type, or null.</summary>
        public T Find<T>() where T : ScreenBase
        {
            foreach (ScreenBase screen in MenuController.Screens)
            {
                if (screen is T)
                {
                    return (T)screen;
                }
            }
            return null;
        }

        /// <summary>Deletes every save slot's file.</summary>
        public void DeleteSaves()
        {
            string folder = Path.Combine(DataFolder, "NinjaWar");
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
        }

        /// <summary>Writes a save into a slot through the game's SaveDataController.</summary>
        public void Save(SaveData save)
        {
            RenroZoMain.SaveDataController.SaveGameData(save, new PlayerObj[0]);
            Until(() => !RenroZoMain.SaveDataController.IsSaving());
        }

        /// <summary>
        /// Opens a scene for the given heroes as the game's GameScreen start does, and waits until
        /// it plays.
        /// </summary>
        public GameScreen StartStage(string scene, params string[] heroes)
        {
            Clear();
            SaveData save = new SaveData(0);
            save.MapKey = "map\\world";
            save.MapPointID = "0";
            for (int i = 0; i < heroes.Length; i++)
            {
                save.ChrDatas[i] = new ChrData(DataManager.ContentManager.Load<ChrInfo>(heroes[i]));
            }
            MenuController.AddScreen(new GameScreen(save, scene));
            GameScreen stage = Stage();
            // The stage's frame count starts at 0 with it, and no one takes damage in its first
            // five frames.
            Frames(10);
            return stage;
        }

        private static readonly FieldInfo ObjsField = typeof(BitmapScreen).GetField("_Objs", BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>The objects of the given type that are on a screen now.</summary>
        public static List<T> On<T>(BitmapScreen screen) where T : BitmapObj
        {
            return ((BitmapObj[])ObjsField.GetValue(screen)).OfType<T>().Where(obj => obj.IsActive).ToList();
        }

        /// <summary>On the world map: two steps right where the links and flags allow, then enter.</summary>
        public GameScreen MapRightRightEnter()
        {
            Press(Keys.Right);
            Frames(60);
            Press(Keys.Right);
            Frames(60);
            Press(Keys.Enter);
            return Stage();
        }

        /// <summary>Waits until a stage has loaded and its enter script has turned it on.</summary>
        public GameScreen Stage()
        {
            Until(() => Find<GameScreen>() != null && Find<LoadingScreen>() == null && Find<GameScreen>().IsActive);
            return Find<GameScreen>();
        }

        /// <summary>
        /// Clears the stack and opens the title as the credits hand it on, then waits until its
        /// menu takes input.
        /// </summary>
        internal GameStartScreen Title()
        {
            Clear();
            MenuController.AddScreen(new GameStartScreen());
            Frames(300);
            return Find<GameStartScreen>();
        }

        /// <summary>Closes every open screen, as the game closes them.</summary>
        public void Clear()
        {
            Until(() => !RenroZoMain.SaveDataController.IsSaving());
            while (MenuController.Screens[0] != null)
            {
                MenuController.RemoveScreen(MenuController.Screens[0], true, false);
            }
        }
    }

    [CollectionDefinition("game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }

    [CollectionDefinition("exit")]
    public class ExitCollection : ICollectionFixture<GameFixture>
    {
    }

    public class ExitLast : ITestCollectionOrderer
    {
        public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> collections)
        {
            return collections.OrderBy(collection => collection.DisplayName == "exit");
        }
    }
}
