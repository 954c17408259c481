/*
 * Each test picks a start screen by name through DataManager.StartScreen, calls the game's private
 * _AddStartScreen by reflection as the game does at load, and drives the screen that appears.
 * Start restores the name to StartCreditScreen afterwards, so the shared game keeps its default
 * for the other tests.
 */
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using RenroZo.Character;
using RenroZo.Core;
using RenroZo.Data;
using RenroZo.Display;
using RenroZo.Menu;
using RenroZo.Menu.Screen;
using Xunit;

namespace RenroZo.Tests
{
    /// <summary>
    /// The start screens that DataManager.StartScreen selects, added as the game adds its start
    /// screen at the end of LoadContent.
    /// </summary>
    [Collection("game")]
    public class StartScreenTests
    {
        /// <summary>
        /// Private instance method, invoked with no arguments on the fixture's game.
        /// </summary>
        private static readonly MethodInfo AddStartScreen = typeof(RenroZoMain).GetMethod("_AddStartScreen", BindingFlags.Instance | BindingFlags.NonPublic);
        private readonly GameFixture _Game;

        public StartScreenTests(GameFixture game)
        {
            _Game = game;
        }

        private void Start(string screen)
        {
            // Clear first so the added start screen becomes the current screen.
            _Game.Clear();
            DataManager.StartScreen = screen;
            try
            {
                AddStartScreen.Invoke(GameFixture.Game, null);
            }
            finally
            {
                // Runs even when the invoked method throws, so later tests see the default name.
                DataManager.StartScreen = "StartCreditScreen";
            }
        }

        [Fact]
        public void TheTitleAndCharacterSelectStartScreensOpen()
        {
            Start("GameStartScreen");
            Assert.IsType<GameStartScreen>(MenuController.CurrentScreen);
            // 300 frames pass on the title before Enter, which then opens the save slot selection.
            _Game.Frames(300);
            _Game.Press(Keys.Enter);
            Assert.IsType<SelectSaveDataScreen>(MenuController.CurrentScreen);

            Start("ChrSelectScreen");
            Assert.IsType<ChrSelectScreen>(MenuController.CurrentScreen);
            _Game.Frames(120);
            // Two Enter presses from player one pick a hero and start the stage, whose save index
            // must be 0.
            _Game.Press(Keys.Enter, PlayerIndex.One);
            _Game.Press(Keys.Enter, PlayerIndex.One);
            GameScreen stage = _Game.Stage();
            Assert.Equal(0, stage.SaveData.Index);
            _Game.Clear();
        }

        [Fact]
        public void TheGameScreenStartPlaysTheStartSceneWithTheFirstHero()
        {
            Start("GameScreen");
            GameScreen stage = _Game.Stage();
            Assert.Equal("scene_start", stage.DB.CurrentStage.SceneID);
            // The hero is the first key of ChrKeyList, matching "chr\\" plus the saved ChrID, and
            // only one player is in play.
            Assert.Equal(PlayerController.ChrKeyList[0], "chr\\" + stage.SaveData.ChrDatas[0].ChrID);
            Assert.Equal(1, stage.ChrController.PlayerCount);
            _Game.Clear();
        }

        [Fact]
        public void TheTestScreenSpawnsFourPlayersOnAAndBTogglesTheirWalk()
        {
            Start("TestScreen");
            TestScreen test = Assert.IsType<TestScreen>(MenuController.CurrentScreen);
            // A spawns four players whose indices, sorted, are 0 to 3.
            _Game.Pad(PlayerIndex.One, Buttons.A);
            PlayerObj[] players = GameFixture.On<PlayerObj>(test).ToArray();
            Assert.Equal(4, players.Length);
            Assert.Equal(new[] { 0, 1, 2, 3 }, players.Select(p => (int)p.PlayerIndex).OrderBy(i => i));

            float x = players.Sum(p => p.Trans.X);
            // B, then a release so the next B is a fresh press; after 30 frames the X total must
            // have grown by more than 40, over 10 per player.
            _Game.Pad(PlayerIndex.One, Buttons.B);
            _Game.Pad(PlayerIndex.One, 0);
            _Game.Frames(30);
            Assert.True(players.Sum(p => p.Trans.X) > x + 4 * 10);

            // A second B stops the walk; after 2 frames to settle, 30 more frames leave the total
            // unchanged.
            _Game.Pad(PlayerIndex.One, Buttons.B);
            _Game.Frames(2);
            x = players.Sum(p => p.Trans.X);
            _Game.Frames(30);
            Assert.Equal(x, players.Sum(p => p.Trans.X));
            _Game.Clear();
        }
    }
}
