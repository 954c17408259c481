/*
 * Covers the title flow with no save: the credits screen gives way to the title after a wall-clock
 * wait, the title's menu lacks Continue, and a load screen has nothing selectable. The other tests
 * drive the trial-mode purchase entry through Guide.IsTrialMode and check that the Japanese string
 * table, fonts and images match the English ones.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using RenroZo.Data;
using RenroZo.LoaderInfo;
using RenroZo.Menu;
using RenroZo.Menu.Screen;
using Xunit;

namespace RenroZo.Tests
{
    [Collection("game")]
    public class TitleTests
    {
        private readonly GameFixture _Game;

        public TitleTests(GameFixture game)
        {
            _Game = game;
        }

        [Fact]
        public void CreditsGiveWayToTheTitleWhoseContinueIsDisabledWithoutASave()
        {
            _Game.Clear();
            // With no save file the title leaves Continue out and the load screen has no enabled
            // slot.
            _Game.DeleteSaves();
            MenuController.AddScreen(new StartCreditScreen());
            var clock = System.Diagnostics.Stopwatch.StartNew();
            _Game.Until(() => _Game.Find<GameStartScreen>() != null);
            // Measured in real time with a Stopwatch, so the credits must last between 5.5 and 8.5
            // seconds.
            Assert.InRange(clock.Elapsed.TotalSeconds, 5.5, 8.5);
            Assert.Null(_Game.Find<StartCreditScreen>());

            GameStartScreen title = _Game.Find<GameStartScreen>();
            // Input is pressed only after 300 frames on the title.
            _Game.Frames(300);
            // Without a save Continue is not in the list: up from Start wraps round to Exit.
            _Game.Press(Keys.Up);
            _Game.Press(Keys.Enter);
            Assert.IsType<ConfirmScreen>(MenuController.CurrentScreen);
            _Game.Press(Keys.Escape);
            Assert.Same(title, MenuController.CurrentScreen);

            // From Exit, Down wraps back to Start, which opens the save slot selection.
            _Game.Press(Keys.Down);
            _Game.Press(Keys.Enter);
            Assert.IsType<SelectSaveDataScreen>(MenuController.CurrentScreen);
            _Game.Press(Keys.Escape);
            Assert.Same(title, MenuController.CurrentScreen);

            // Without a save every slot to load is disabled: the cursor and Enter do nothing.
            SelectSaveDataScreen load = new SelectSaveDataScreen();
            load.Init(SelectSaveDataScreen.Types.Load);
            MenuController.AddScreen(load);
            _Game.Press(Keys.Down);
            _Game.Press(Keys.Enter);
            Assert.Same(load, MenuController.CurrentScreen);
            // -1 means no slot was chosen.
            Assert.Equal(-1, load.SelectSaveIndex);
            _Game.Press(Keys.Escape);
        }

        [Fact]
        public void GetFullVersionLeavesTheGameInTrialAndTheMenuUsable()
        {
            _Game.DeleteSaves();
            GameStartScreen title = _Game.Title();
            // Down from Start selects Get full version; Enter leaves the game in trial mode with
            // the title still current.
            _Game.Press(Keys.Down);
            _Game.Press(Keys.Enter);
            Assert.True(Guide.IsTrialMode);
            Assert.Same(title, MenuController.CurrentScreen);

            // Once bought, the entry leaves the menu and Exit, below it, stays selected.
            _Game.Press(Keys.Down);
            // Trial mode is off for one frame, then restored in finally so later tests still run
            // in trial even if Frames throws.
            Guide.IsTrialMode = false;
            try
            {
                _Game.Frames(1);
            }
            finally
            {
                Guide.IsTrialMode = true;
            }
            _Game.Press(Keys.Enter);
            Assert.IsType<ConfirmScreen>(MenuController.CurrentScreen);
        }

        [Fact]
        public void JapaneseStringsHaveTheEnglishKeysAndTheFontsDrawThem()
        {
            var en = DataManager.ContentManager.Load<Dictionary<string, string>>("str\\en");
            var ja = DataManager.ContentManager.Load<Dictionary<string, string>>("str\\ja");
            // Assert.Equal compares the two key sequences element by element, in order.
            Assert.Equal(en.Keys, ja.Keys);
            // Every character of every Japanese string must be in every font's character set.
            foreach (string text in ja.Values)
            {
                foreach (char c in text)
                {
                    foreach (var font in DataManager.Fonts.Fonts)
                    {
                        Assert.Contains(c, font.Characters);
                    }
                }
            }
            // The credits must list the Japanese warning image, and each control page must have a
            // _ja image.
            var credits = DataManager.ContentManager.Load<ImageItemInfo[]>("img\\start_credit");
            Assert.Contains(credits, item => item.FileName == "/start_credit/hd_warning_info_ja.png");
            foreach (string page in new[] { "help", "combo", "ability" })
            {
                Assert.True(DataManager.ImagesResource.ContainsKey("/sys/controls/" + page + "_ja.png"));
            }
        }
    }
}
