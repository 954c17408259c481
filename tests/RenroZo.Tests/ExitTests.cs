using Microsoft.Xna.Framework.Input;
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
}
