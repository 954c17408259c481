/*
 * Each test writes one save into slot 2, with hero c014 in the second place and stage1_clear
 * either set or not. It continues that save from the title and steps right twice on the world map
 * before entering. With the flag set, the party reaches point 2 and scene_castle. Without it, the
 * party stops at point 1 and scene_forest. The save's slot, flags and heroes must come through
 * into the stage.
 */
using Microsoft.Xna.Framework.Input;
using RenroZo.Data;
using RenroZo.LoaderInfo;
using RenroZo.Menu;
using RenroZo.Menu.Screen;
using Xunit;

namespace RenroZo.Tests
{
    [Collection("game")]
    public class MapTests
    {
        private readonly GameFixture _Game;

        public MapTests(GameFixture game)
        {
            _Game = game;
        }

        /// <summary>Saves a party in slot 2, continues it from the title and waits for the map.</summary>
        private void ContinueToMap(bool stage1_clear)
        {
            _Game.Clear();
            // With the data folder removed, slot 2 is the only save on disk.
            _Game.DeleteSaves();
            SaveData save = new SaveData(2);
            save.MapKey = "map\\world";
            save.MapPointID = "0";
            // This flag is what separates the two tests' outcomes on the map.
            save.Flags["stage1_clear"] = stage1_clear;
            save.ChrDatas[1] = new ChrData(DataManager.ContentManager.Load<ChrInfo>("chr\\c014"));
            _Game.Save(save);

            _Game.Title();
            // Enter on the title's first item opens the save list.
            _Game.Press(Keys.Enter);
            Assert.IsType<SelectSaveDataScreen>(MenuController.CurrentScreen);
            // Only slot 2 holds a save, so it is the one choice: moving does not leave it.
            _Game.Press(Keys.Down);
            _Game.Press(Keys.Enter);
            _Game.Until(() => _Game.Find<MapScreen>() != null);
            // Extra frames pass before the map's moves are pressed.
            _Game.Frames(90);
        }

        [Fact]
        public void ContinueLoadsTheSaveAndTheMapLeadsAlongItsLinksIntoAScene()
        {
            ContinueToMap(true);
            GameScreen stage = _Game.MapRightRightEnter();
            // The stage's SaveData must keep the slot index and the flag that were saved, not take
            // defaults.
            Assert.Equal(2, stage.SaveData.Index);
            Assert.Equal("2", stage.SaveData.MapPointID);
            Assert.True(stage.SaveData.Flags["stage1_clear"]);
            Assert.Equal("c014", stage.SaveData.ChrDatas[1].ChrID);
            Assert.Equal("scene_castle", stage.DB.CurrentStage.SceneID);
            // Closing the stage leaves an empty stack for the next test.
            _Game.Clear();
        }

        [Fact]
        public void APointWhoseFlagIsUnsetCannotBeReached()
        {
            ContinueToMap(false);
            GameScreen stage = _Game.MapRightRightEnter();
            Assert.Equal("1", stage.SaveData.MapPointID);
            Assert.Equal("scene_forest", stage.DB.CurrentStage.SceneID);
            _Game.Clear();
        }
    }
}
