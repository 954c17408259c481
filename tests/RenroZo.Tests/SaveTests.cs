/*
 * Writes save slot 1 through the fixture, checks the file on disk does not hold a flag name as
 * UTF-8 text, reads it back through SaveDataController's Load and LoadComplete event, checks the
 * slot is reported as filled, and round-trips an unsaved SaveData through its XML string.
 */
using System.IO;
using System.Text;
using RenroZo.Core;
using RenroZo.Data;
using RenroZo.LoaderInfo;
using Xunit;

namespace RenroZo.Tests
{
    [Collection("game")]
    public class SaveTests
    {
        private readonly GameFixture _Game;

        public SaveTests(GameFixture game)
        {
            _Game = game;
        }

        [Fact]
        public void SaveIsWrittenEncodedAndReadBackWithFlagsAndParty()
        {
            _Game.Clear();
            SaveData save = new SaveData(1);
            save.MapKey = "map\\world";
            save.MapPointID = "2";
            save.Flags["stage1_clear"] = true;
            // Only party slot 2 is filled, so slot 0 must come back null.
            save.ChrDatas[2] = new ChrData(DataManager.ContentManager.Load<ChrInfo>("chr\\c013"));
            save.ChrDatas[2].Level = 4;

            _Game.Save(save);

            byte[] bytes = File.ReadAllBytes(Path.Combine(GameFixture.DataFolder, "NinjaWar", "save1"));
            // The flag name must not appear in the decoded bytes, so the file is not stored as
            // readable text.
            Assert.DoesNotContain("stage1_clear", Encoding.UTF8.GetString(bytes));

            SaveData loaded = null;
            // The handler is attached before Load and removed after it fires; Until runs frames
            // until the event has delivered the data.
            SaveDataController.LoadCompleteEventHandler handler = data => loaded = data;
            RenroZoMain.SaveDataController.LoadComplete += handler;
            RenroZoMain.SaveDataController.Load(1);
            _Game.Until(() => loaded != null);
            RenroZoMain.SaveDataController.LoadComplete -= handler;

            Assert.Equal(1, loaded.Index);
            Assert.Equal("2", loaded.MapPointID);
            Assert.True(loaded.Flags["stage1_clear"]);
            // A flag that was never set reads as false rather than failing.
            Assert.False(loaded.Flags["never_set"]);
            Assert.Null(loaded.ChrDatas[0]);
            Assert.Equal("c013", loaded.ChrDatas[2].ChrID);
            Assert.Equal(4, loaded.ChrDatas[2].Level);

            bool checked_slots = false;
            SaveDataController.HasDataCompleteEventHandler has = () => checked_slots = true;
            RenroZoMain.SaveDataController.HasDataComplete += has;
            RenroZoMain.SaveDataController.RefreshHasSaveData();
            _Game.Until(() => checked_slots);
            RenroZoMain.SaveDataController.HasDataComplete -= has;
            Assert.True(RenroZoMain.SaveDataController.HasSaveDataAt(1));

            // A save with no map yet keeps its map point.
            SaveData fresh = new SaveData(2);
            fresh.MapPointID = "3";
            // Round trip through ToXmlString and ReadXmlString in memory, without the save file.
            SaveData read = SaveData.ReadXmlString(new MemoryStream(Encoding.UTF8.GetBytes(fresh.ToXmlString())));
            Assert.Null(read.MapKey);
            Assert.Equal("3", read.MapPointID);
        }
    }
}
