using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using RenroZo.Core;
using RenroZo.Menu;
using RenroZo.Menu.Screen;
using Xunit;

namespace RenroZo.Tests
{
    /// <summary>
    /// The one game of the test run (RenroZoMain allows one instance), run frame by frame in its
    /// own window, with its saves in a temporary data folder. Tests share it in one collection.
    /// </summary>
    public class GameFixture : IDisposable
    {
        public readonly RenroZoMain Game;
        public readonly string DataFolder;

        public GameFixture()
        {
            DataFolder = Path.Combine(Path.GetTempPath(), "renrozo-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", DataFolder);
            Game = new RenroZoMain();
            Game.RunOneFrame();
        }

        /// <summary>Runs the game's own loop for the given number of frames.</summary>
        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Game.RunOneFrame();
            }
        }

        /// <summary>Runs frames until the condition holds; fails after max frames.</summary>
        public void Until(Func<bool> condition, int max = 1200)
        {
            for (int i = 0; i < max && !condition(); i++)
            {
                Game.RunOneFrame();
            }
            Assert.True(condition(), "condition not reached in " + max + " frames");
        }

        /// <summary>
        /// A press of one key or button on every keyboard and pad, handed to the current screen
        /// as the game hands it input, then one frame.
        /// </summary>
        public void Press(Keys key, Buttons button = 0, PlayerIndex? only = null)
        {
            InputState input = InputState.Singleton;
            for (int i = 0; i < InputState.MaxInputs; i++)
            {
                bool on = only == null || (int)only == i;
                input.LastKeyboardStates[i] = new KeyboardState();
                input.LastGamePadStates[i] = new GamePadState();
                input.CurrentKeyboardStates[i] = on && key != Keys.None ? new KeyboardState(key) : new KeyboardState();
                input.CurrentGamePadStates[i] = on && button != 0 ? new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, button) : new GamePadState();
            }
            ScreenBase screen = MenuController.CurrentScreen;
            if (screen != null && screen.IsActive)
            {
                screen.HandleInput(input);
            }
            Frames(1);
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

        /// <summary>Closes every open screen, as the game closes them.</summary>
        public void Clear()
        {
            while (MenuController.Screens[0] != null)
            {
                MenuController.RemoveScreen(MenuController.Screens[0], true, false);
            }
        }

        public void Dispose()
        {
            Game.Dispose();
            Directory.Delete(DataFolder, true);
        }
    }

    [CollectionDefinition("game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}
