using System.Reflection;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using RenroZo.Event;
using RenroZo.Menu;
using RenroZo.Menu.Screen;
using Xunit;

namespace RenroZo.Tests
{
    /// <summary>Ends the game: runs after every other collection.</summary>
    [Collection("exit")]
    public class ExitTests
    {
        private readonly GameFixture _Game;

        public ExitTests(GameFixture game)
        {
            _Game = game;
        }

        [Fact]
        public void ExitAsksAndNoReturnsToTheMenuWhileYesEndsTheGame()
        {
            GameStartScreen title = _Game.Title();
            bool exiting = false;
            GameFixture.Game.Exiting += (sender, e) => exiting = true;
            _Game.Press(Keys.Up);
            _Game.Press(Keys.Enter);
            ConfirmScreen confirm = Assert.IsType<ConfirmScreen>(MenuController.CurrentScreen);

            _Game.Press(Keys.Right);
            _Game.Press(Keys.Enter);
            Assert.Same(title, MenuController.CurrentScreen);
            Assert.False(exiting);

            _Game.Press(Keys.Enter);
            Assert.Same(confirm, MenuController.CurrentScreen);
            _Game.Press(Keys.Left);
            _Game.Press(Keys.Enter);
            _Game.Frames(2);
            Assert.True(exiting);
        }
    }

    /// <summary>The game's exit notice, which does not end the game, with a stage open.</summary>
    [Collection("game")]
    public class StageExitTests
    {
        private readonly GameFixture _Game;

        public StageExitTests(GameFixture game)
        {
            _Game = game;
        }

        [Fact]
        public void TheExitWithAStageOpenAfterItsEventThreadsHaveEndedRaisesNoError()
        {
            GameScreen stage = _Game.StartStage("scene\\start", "chr\\c012");
            // The exit turns EventFunction.IsActive off first, and the idle event threads may end
            // before it disposes them.
            EventFunction.IsActive = false;
            object[] items = (object[])typeof(EventItemController).GetField("_ThreadQueueItems", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(stage.EventItemController);
            foreach (object item in items)
            {
                Assert.True(((Thread)item.GetType().GetField("Thread").GetValue(item)).Join(5000));
            }

            // The game's notice of its exit, without the ending that the other case does.
            typeof(Game).GetMethod("OnExiting", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(GameFixture.Game, new object[] { GameFixture.Game, new ExitingEventArgs() });
        }
    }
}
