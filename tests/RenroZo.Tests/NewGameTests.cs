/*
 * Both tests begin from a cleared stack and an empty save folder. The first saves slot 0 and then
 * opens the new-game slot list. Choosing the used slot must ask first; No returns to the list, and
 * Escape then returns to the title and leaves no slot chosen. The second has players one and three
 * join the hero select and choose, cancel and choose again, and checks that no stage opens before
 * the final confirm. Once the stage loads, the save is in slot 1 with c013 in places 0 and 2 and
 * nothing in place 1.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using RenroZo.Data;
using RenroZo.LoaderInfo;
using RenroZo.Menu;
using RenroZo.Menu.Screen;
using Xunit;

namespace RenroZo.Tests
{
    [Collection("game")]
    public class NewGameTests
    {
        private readonly GameFixture _Game;

        public NewGameTests(GameFixture game)
        {
            _Game = game;
        }

        [Fact]
        public void StartAsksBeforeOverwritingAUsedSlotAndEscapeGoesBack()
        {
            _Game.Clear();
            _Game.DeleteSaves();
            // An empty SaveData(0) is enough to mark slot 0 as used.
            _Game.Save(new SaveData(0));
            GameStartScreen title = _Game.Title();
            _Game.Press(Keys.Down);
            _Game.Press(Keys.Enter);
            SelectSaveDataScreen slots = Assert.IsType<SelectSaveDataScreen>(MenuController.CurrentScreen);

            _Game.Press(Keys.Enter);
            Assert.IsType<ConfirmScreen>(MenuController.CurrentScreen);
            // Right moves the confirm's choice to No.
            _Game.Press(Keys.Right);
            _Game.Press(Keys.Enter);
            Assert.Same(slots, MenuController.CurrentScreen);
            // Answering No closes the confirm rather than leaving it under the list.
            Assert.Null(_Game.Find<ConfirmScreen>());

            _Game.Press(Keys.Escape);
            Assert.Same(title, MenuController.CurrentScreen);
            // -1 shows that leaving with Escape keeps no slot chosen.
            Assert.Equal(-1, slots.SelectSaveIndex);
        }

        [Fact]
        public void PlayersJoinChooseAndConfirmThenTheFirstStageLoads()
        {
            _Game.Clear();
            _Game.DeleteSaves();
            _Game.Title();
            _Game.Press(Keys.Enter);
            _Game.Press(Keys.Down);
            _Game.Press(Keys.Enter);
            _Game.Until(() => _Game.Find<ChrSelectScreen>() != null);
            // Extra frames pass before the players' presses.
            _Game.Frames(120);

            // Each press goes to one player's keyboard only, so the two players' choices stay
            // apart.
            _Game.Press(Keys.Enter, PlayerIndex.One);
            _Game.Press(Keys.Enter, PlayerIndex.Three);
            _Game.Press(Keys.Right, PlayerIndex.One);
            _Game.Press(Keys.Enter, PlayerIndex.One);
            _Game.Press(Keys.Escape, PlayerIndex.One);
            _Game.Press(Keys.Right, PlayerIndex.One);
            _Game.Press(Keys.Enter, PlayerIndex.Three);
            _Game.Frames(90);
            // Ninety frames after the last choice no stage has opened, so the stage waits for the
            // confirm below.
            Assert.Null(_Game.Find<GameScreen>());

            _Game.Press(Keys.Enter, PlayerIndex.One);
            GameScreen stage = _Game.Stage();
            Assert.Equal(1, stage.SaveData.Index);
            Assert.Equal("c013 c013", stage.SaveData.ChrDatas[0].ChrID + " " + stage.SaveData.ChrDatas[2].ChrID);
            // Player two never joined, so place 1 stays empty.
            Assert.Null(stage.SaveData.ChrDatas[1]);
            Assert.Equal("scene_start", stage.DB.CurrentStage.SceneID);
            _Game.Clear();
        }
    }
}
