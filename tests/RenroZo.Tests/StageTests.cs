/*
 * Each test starts a stage through the fixture, steers it by setting characters, camera and save
 * data directly, then runs frames with Frames or Until and checks the scripted results: the boss
 * and stage clear, the forest leading into the castle, the pause menu, game over, enemy AI and
 * traps. Tests that assert a save file call DeleteSaves first, so File.Exists proves a save
 * written during the test. Several tests end with Clear, leaving the shared game without screens
 * for the next one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using RenroZo.AI;
using RenroZo.Animation;
using Microsoft.Xna.Framework.Content;
using RenroZo.Character;
using RenroZo.Data;
using RenroZo.LoaderInfo;
using RenroZo.Display;
using RenroZo.Display.Item;
using RenroZo.Display.Magic;
using RenroZo.Menu;
using RenroZo.Menu.Screen;
using Xunit;

namespace RenroZo.Tests
{
    /// <summary>The stage's scripts, enemies, traps, pause, clear and game over.</summary>
    [Collection("game")]
    public class StageTests
    {
        private readonly GameFixture _Game;

        public StageTests(GameFixture game)
        {
            _Game = game;
        }

        /// <summary>
        /// Active, living AI characters copied into an array, so damaging them inside a foreach
        /// does not change what is being enumerated.
        /// </summary>
        private static AIChr[] Enemies(GameScreen stage)
        {
            return stage.ChrController.Chrs.OfType<AIChr>().Where(chr => chr.IsActive && chr.isAlive).ToArray();
        }

        /// <summary>
        /// Slot 0 gives DataFolder/NinjaWar/save0, the same layout SaveTests reads for slot 1.
        /// </summary>
        private static string SaveFile(int slot)
        {
            return Path.Combine(GameFixture.DataFolder, "NinjaWar", "save" + slot);
        }

        [Fact]
        public void TheBossAreaBringsTheBossWhoseDefeatGivesTheBonusTheFlagAndTheMap()
        {
            _Game.DeleteSaves();
            GameScreen stage = _Game.StartStage("scene\\start", "chr\\c012");
            PlayerObj player = stage.ChrController.Players[0];
            player.ChrParam.HP = player.ChrParam.HP_MAX = 100000;
            foreach (AIChr enemy in Enemies(stage))
            {
                enemy.Damage(99999, 10, Vector2.Zero);
            }
            // Lets the beaten enemies' deaths play out before the move.
            _Game.Frames(200);

            // Into the boss area, with the camera, which keeps the players in its view.
            stage.Camera.Trans.X = 2460;
            // Camera X 2460 with the player at X 3100, Z 500 enters the boss area; Until then
            // waits for the boss HP bar and for the character controller to be operating again.
            player.Trans.X = 3100;
            player.Trans.Z = 500;
            _Game.Until(() => GameFixture.On<BossHPBar>(stage).Any() && stage.ChrController.IsOperation);
            BitmapCharacter boss = stage.ChrController.ChrHash["boss"];
            Assert.Equal("stage_clear", stage.ChrController.DefeatEvent);

            // The boss goes off as a bomb when its death ends and hurts the player beside it.
            int hp = player.ChrParam.HP;
            // HP and level before the boss dies, compared later with the blast damage and the
            // clear bonus.
            int level = player.ChrParam.Level;
            foreach (AIChr enemy in Enemies(stage))
            {
                enemy.Damage(99999, 10, Vector2.Zero);
            }
            // On each checked frame the player is put back onto the boss so the blast at the end
            // of its death reaches them; Until's second argument bounds the wait.
            _Game.Until(() =>
            {
                player.Trans.X = boss.Trans.X;
                player.Trans.Z = boss.Trans.Z;
                return player.ChrParam.HP < hp;
            }, 300);
            _Game.Until(() => GameFixture.On<StageBonus>(stage).Any(), 600);
            _Game.Until(() => _Game.Find<MapScreen>() != null, 1800);

            // The bonus must have raised the level, the clear flag must be set in the stage's save
            // data, and slot 0 must be written.
            Assert.True(player.ChrParam.Level > level);
            Assert.True(stage.SaveData.Flags["stage1_clear"]);
            Assert.True(File.Exists(SaveFile(0)));

            // The flag opens the third point of the map.
            _Game.Frames(90);
            // MapRightRightEnter starts a stage from the map; with stage1_clear set it must be the
            // castle scene.
            Assert.Equal("scene_castle", _Game.MapRightRightEnter().DB.CurrentStage.SceneID);
            _Game.Clear();
        }

        [Fact]
        public void AfterTheFirstStageTheForestLeadsStraightOnIntoTheCastle()
        {
            GameScreen forest = _Game.StartStage("scene\\forest", "chr\\c013");
            forest.SaveData.Flags["stage1_clear"] = true;
            // The flag is set before the enemies die so the forest's clear goes straight on to the
            // castle.
            foreach (AIChr enemy in Enemies(forest))
            {
                enemy.Damage(99999, 10, Vector2.Zero);
            }
            // Waits up to 1800 for a GameScreen that is not the forest.
            _Game.Until(() => _Game.Find<GameScreen>() != forest && _Game.Find<GameScreen>() != null, 1800);
            GameScreen castle = _Game.Stage();
            Assert.Equal("scene_castle", castle.DB.CurrentStage.SceneID);
            // The castle's save data carries forest_clear and the c013 hero in party slot 0, and
            // its boss starts armed.
            Assert.True(castle.SaveData.Flags["forest_clear"]);
            Assert.Equal("c013", castle.SaveData.ChrDatas[0].ChrID);
            BitmapCharacter boss = castle.ChrController.ChrHash["boss"];
            Assert.NotNull(boss.GetWeapon());
            _Game.Clear();
        }

        [Fact]
        public void PauseResumesShowsItsPagesAndRetiresToTheMapWithASave()
        {
            _Game.DeleteSaves();
            GameScreen stage = _Game.StartStage("scene\\start", "chr\\c018");
            _Game.Press(Keys.Escape);
            // Escape opens the pause screen and deactivates the stage; Enter on its first entry
            // resumes it.
            GamePauseScreen pause = Assert.IsType<GamePauseScreen>(MenuController.CurrentScreen);
            Assert.False(stage.IsActive);
            _Game.Press(Keys.Enter);
            Assert.Same(stage, MenuController.CurrentScreen);
            Assert.True(stage.IsActive);

            _Game.Press(Keys.Escape);
            // Down, Enter opens the party status, which hides the stage's own player status; a
            // second Enter closes it and restores that status.
            _Game.Press(Keys.Down);
            _Game.Press(Keys.Enter);
            Assert.NotEmpty(GameFixture.On<PartyStatus>(pause));
            Assert.False(stage.IsShowPlayerStatus);
            _Game.Press(Keys.Enter);
            Assert.Empty(GameFixture.On<PartyStatus>(pause));
            Assert.True(stage.IsShowPlayerStatus);
            // The next three entries each add exactly one image while open, and Escape removes it
            // again, leaving the pause screen current.
            int images = GameFixture.On<BitmapImageObj>(pause).Count;
            for (int page = 0; page < 3; page++)
            {
                _Game.Press(Keys.Down);
                _Game.Press(Keys.Enter);
                Assert.Equal(images + 1, GameFixture.On<BitmapImageObj>(pause).Count);
                _Game.Press(Keys.Escape);
                Assert.Equal(images, GameFixture.On<BitmapImageObj>(pause).Count);
            }
            Assert.Same(pause, MenuController.CurrentScreen);

            // The entry after the pages asks for confirmation; confirming leaves for the map and
            // writes slot 0.
            _Game.Press(Keys.Down);
            _Game.Press(Keys.Enter);
            Assert.IsType<ConfirmScreen>(MenuController.CurrentScreen);
            _Game.Press(Keys.Enter);
            _Game.Until(() => _Game.Find<MapScreen>() != null);
            Assert.True(File.Exists(SaveFile(0)));
            _Game.Clear();
        }

        [Fact]
        public void ExitGameFromThePauseSavesAndGoesBackToTheTitle()
        {
            _Game.DeleteSaves();
            _Game.StartStage("scene\\start", "chr\\c018");
            _Game.Press(Keys.Escape);
            // Up from where the pause menu opens selects exit game, which confirms first, then
            // saves slot 0 and shows the title.
            _Game.Press(Keys.Up);
            _Game.Press(Keys.Enter);
            Assert.IsType<ConfirmScreen>(MenuController.CurrentScreen);
            _Game.Press(Keys.Enter);
            _Game.Until(() => _Game.Find<GameStartScreen>() != null);
            Assert.True(File.Exists(SaveFile(0)));
        }

        [Fact]
        public void WhenTheLastPlayerFallsTheGameIsOver()
        {
            GameScreen stage = _Game.StartStage("scene\\start", "chr\\c012", "chr\\c014");
            // With two players, losing the first is not game over even 60 frames later; only after
            // the second falls does the title replace the stage.
            stage.ChrController.Players[0].Damage(99999, 10, Vector2.Zero);
            _Game.Frames(60);
            Assert.Null(_Game.Find<GameStartScreen>());
            stage.ChrController.Players[1].Damage(99999, 10, Vector2.Zero);
            _Game.Until(() => _Game.Find<GameStartScreen>() != null);
            Assert.Null(_Game.Find<GameScreen>());
        }

        [Fact]
        public void EnemiesFightRushAndEscapeIntoADecoy()
        {
            GameScreen stage = _Game.StartStage("scene\\start", "chr\\c013");
            PlayerObj player = stage.ChrController.Players[0];
            player.ChrParam.HP = player.ChrParam.HP_MAX = 100000;
            // The stage's enemies must land a hit on the player within 900 frames.
            _Game.Until(() => player.ChrParam.HP < 100000, 900);

            // A ninja spawned 150 to the player's right, facing left, with rush as its only charge
            // skill, so _ChargeAfter must queue a Rush.
            AIChr ninja = (AIChr)stage.DB.GetCharacter("chr\\ninja", BitmapCharacter.ChrType.AI, player.Trans.X + 150, 0, player.Trans.Z);
            stage.ChrController.AddChr(ninja, "ninja");
            ninja.Dir = BitmapCharacter.DirectionType.Left;
            ninja.ChrParam.AI_ChargeSkills = new[] { "rush" };
            ninja._ChargeAfter();
            Assert.Equal(ActionQueue.ActionType.Rush, ninja.CurrentActionQueue.Type);
            float x = ninja.Trans.X;
            _Game.Frames(20);
            // Within 20 frames the rush must carry it more than 30 units left.
            Assert.True(ninja.Trans.X < x - 30);

            _Game.Until(() => !ninja.CurrentActionQueue.IsActive);
            // With DamageSubstitution at 1, a hit must leave an inactive DropItem behind as its
            // decoy.
            ninja.ChrParam.DamageSubstitution = 1;
            ninja.Damage(1, 10, Vector2.Zero);
            Assert.Contains(GameFixture.On<DropItem>(stage), item => !item.IsActiveItem);

            // Behaviours whose scores differ by less than one still sort highest first.
            AIValue low = new AIValue(), high = new AIValue();
            // Scores 0.5 apart: sorted with AIValueComparer, 3.7 must come out first.
            low.Value = 3.2f;
            high.Value = 3.7f;
            AIValue[] values = { low, high };
            Array.Sort(values, AIQueue.AIValueComparer);
            Assert.Same(high, values[0]);
        }

        [Fact]
        public void ATrapOnCameraShowsItselfAndFiresItsProjectile()
        {
            GameScreen stage = _Game.StartStage("scene\\start", "chr\\c014");
            PlayerObj player = stage.ChrController.Players[0];
            player.ChrParam.HP = player.ChrParam.HP_MAX = 100000;
            // At X 1300 a trap comes on camera, and at that moment none has fired yet.
            player.Trans.X = 1300;
            _Game.Until(() => GameFixture.On<Trap>(stage).Any());
            Assert.Empty(GameFixture.On<ThrowMagic>(stage));
            // A trap fires its arrow as it shows itself again (the camera may bring in another).
            ThrowMagic arrow = null;
            // An arrow belongs to a trap when it shares that trap's X and sits one unit further in
            // Z; a trap at the arrow's X must then be showing Idle_Left.
            _Game.Until(() => (arrow = GameFixture.On<ThrowMagic>(stage).FirstOrDefault(magic => GameFixture.On<Trap>(stage).Any(trap => magic.Trans.X == trap.Trans.X && magic.Trans.Z == trap.Trans.Z + 1))) != null, 600);
            Assert.Contains(GameFixture.On<Trap>(stage), trap => arrow.Trans.X == trap.Trans.X && trap.CurrentAnimation == AnimationID.ID.Idle_Left);

            // The arrow faces along its flight: moving down the screen, it points down.
            arrow.Force = new Vector3(0, 0, 5);
            // A force of 5 along Z only; one frame later the private _Rad must read π/2 to three
            // decimals.
            _Game.Frames(1);
            Assert.Equal(MathHelper.PiOver2, (float)RadField.GetValue(arrow), 3);

            // A camera move of no time jumps there at once, in height too.
            stage.CameraController.MoveCamera(0, 1000, 400);
            // Two zero-time moves 100 apart in height must move the camera's Y by exactly 100.
            float y = stage.Camera.Trans.Y;
            stage.CameraController.MoveCamera(0, 1000, 500);
            Assert.Equal(y + 100, stage.Camera.Trans.Y);

            // A second trap with the same throw key registers beside the first.
            TrapInfo spike = DataManager.ContentManager.Load<TrapInfo>("trap\\spike");
            // The copy shares spike's Motion and ThrowKey and goes straight into ContentManager's
            // private LoadedAssets cache; Record.Exception returns null when RegistTrap throws
            // nothing, and the entry is removed so later tests do not see it.
            TrapInfo copy = new TrapInfo { Motion = spike.Motion, ThrowKey = spike.ThrowKey };
            var assets = (Dictionary<string, object>)typeof(ContentManager).GetProperty("LoadedAssets", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(DataManager.ContentManager);
            assets["trap/copy"] = copy;
            Assert.Null(Record.Exception(() => stage.DB.RegistTrap("trap\\copy")));
            assets.Remove("trap/copy");
        }

        /// <summary>
        /// Reflection handle on PhyObj's private _Rad field, read by the arrow check in the trap
        /// test.
        /// </summary>
        private static readonly FieldInfo RadField = typeof(PhyObj).GetField("_Rad", BindingFlags.Instance | BindingFlags.NonPublic);
    }
}
