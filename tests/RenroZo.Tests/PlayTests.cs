/*
 * Each test starts the first stage with character c012, makes the player very hard to kill, kills
 * the active enemies and removes traps and thrown magic, then drives player one through the
 * fixture's Pad calls and checks the resulting animation, position, MP, HP and stage objects.
 * xUnit builds a new PlayTests for every test, so this setup runs before each one, while the
 * GameFixture is one instance shared by the "game" collection, whose classes xUnit does not run in
 * parallel. Counts passed to Idle are used as frames: the assertions time combos, charges and
 * flights by them.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using RenroZo.Animation;
using RenroZo.Display;
using RenroZo.Display.Item;
using RenroZo.Display.Magic;
using RenroZo.Menu.Screen;
using RenroZo.RSEffect.Particle;
using Xunit;

namespace RenroZo.Tests
{
    /// <summary>Play, read from the pads as the game reads it, in the first stage.</summary>
    [Collection("game")]
    public class PlayTests
    {
        private readonly GameFixture _Game;
        private GameScreen _Stage;
        private PlayerObj _Player;

        public PlayTests(GameFixture game)
        {
            _Game = game;
            // Scene and character are content keys; the player used throughout is index 0 of the
            // new stage's players.
            _Stage = _Game.StartStage("scene\\start", "chr\\c012");
            _Player = _Stage.ChrController.Players[0];
            // The chained assignment sets HP_MAX and then HP to 100000, so enemy hits during a
            // test leave plenty of HP.
            _Player.ChrParam.HP = _Player.ChrParam.HP_MAX = 100000;
            // An attack in the stage's first frames would count as the next step of a combo.
            Idle(60);
            // No enemy or trap interrupts the player here (they are StageTests').
            foreach (AIChr enemy in _Stage.ChrController.Chrs.OfType<AIChr>().Where(chr => chr.IsActive))
            {
                enemy.Damage(99999, 10, Vector2.Zero);
            }
            // Concat<BitmapObj> lets both object kinds be removed in one loop; with thrown magic
            // cleared here, any ThrowMagic found later comes from the player's own specials.
            foreach (BitmapObj trap in GameFixture.On<Trap>(_Stage).Concat<BitmapObj>(GameFixture.On<ThrowMagic>(_Stage)))
            {
                _Stage.Remove(trap);
            }
        }

        /// <summary>
        /// Sends an empty pad state for player one the given number of times, letting animations,
        /// combos and flights run out.
        /// </summary>
        private void Idle(int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                _Game.Pad(PlayerIndex.One, 0);
            }
        }

        [Fact]
        public void ThePlayerWalksRollsAndJumpsTwiceInTheAir()
        {
            float x = _Player.Trans.X;
            for (int i = 0; i < 20; i++)
            {
                // Twenty frames with the first stick pushed right: the player must travel more
                // than 40 units, an average above 2 per frame, and show the right-facing walk.
                _Game.Pad(PlayerIndex.One, 0, new Vector2(1, 0));
            }
            Assert.True(_Player.Trans.X > x + 40);
            Assert.Equal(AnimationID.ID.Walk_Right, _Player.CurrentAnimation);

            Idle(5);
            // First vector centered, second pointing left: the assert still expects Roll_Right,
            // the facing left over from the walk.
            _Game.Pad(PlayerIndex.One, 0, Vector2.Zero, new Vector2(-1, 0));
            Assert.Equal(AnimationID.ID.Roll_Right, _Player.CurrentAnimation);
            Idle(40);

            // Negative Trans.Y is above the ground, so 8 frames after Y the player must be below
            // zero.
            _Game.Pad(PlayerIndex.One, Buttons.Y);
            Idle(8);
            float first = _Player.Trans.Y;
            Assert.True(first < 0);
            // A second Y while airborne must lift the player higher than the first jump reached at
            // the same delay.
            _Game.Pad(PlayerIndex.One, Buttons.Y);
            Idle(8);
            Assert.True(_Player.Trans.Y < first);
            // After one more Y and 120 idle frames the player must be back on the ground at
            // exactly 0.
            _Game.Pad(PlayerIndex.One, Buttons.Y);
            Idle(120);
            Assert.Equal(0, _Player.Trans.Y);
        }

        [Fact]
        public void XChainsTheComboAndBFiresTheSpecialsWhileRbChargesMp()
        {
            // Each X comes 20 frames after the last, stepping Atk1, Atk2, Atk3; the 60 idle frames
            // afterwards let the combo lapse before the specials.
            _Game.Pad(PlayerIndex.One, Buttons.X);
            Assert.Equal(AnimationID.ID.Hand_Atk1_Right, _Player.CurrentAnimation);
            Idle(20);
            _Game.Pad(PlayerIndex.One, Buttons.X);
            Assert.Equal(AnimationID.ID.Hand_Atk2_Right, _Player.CurrentAnimation);
            Idle(20);
            _Game.Pad(PlayerIndex.One, Buttons.X);
            Assert.Equal(AnimationID.ID.Hand_Atk3_Right, _Player.CurrentAnimation);
            Idle(60);

            int mp = _Player.ChrParam.MP;
            // B with the stick up fires Special1; 8 frames later its projectile must be on stage
            // and MP exactly 2 lower.
            _Game.Pad(PlayerIndex.One, Buttons.B, new Vector2(0, -1));
            Assert.Equal(AnimationID.ID.Special1_Right, _Player.CurrentAnimation);
            Idle(8);
            Assert.NotEmpty(GameFixture.On<ThrowMagic>(_Stage));
            Assert.Equal(mp - 2, _Player.ChrParam.MP);
            Idle(40);

            _Game.Pad(PlayerIndex.One, Buttons.B, new Vector2(1, 0));
            Assert.Equal(AnimationID.ID.Special2_Right, _Player.CurrentAnimation);
            Idle(60);

            // Special3 costs 5 MP: without it the skill falls back to special0.
            _Player.ChrParam.MP = 0;
            _Game.Pad(PlayerIndex.One, Buttons.B, new Vector2(0, 1));
            Assert.Equal(AnimationID.ID.Hand_Atk3_Right, _Player.CurrentAnimation);
            Idle(60);

            // Starting from 0 MP, 60 frames holding RB must keep the charge animation and leave MP
            // at 5 or 6, enough for Special3; one released frame then returns to idle.
            for (int i = 0; i < 60; i++)
            {
                _Game.Pad(PlayerIndex.One, Buttons.RightShoulder);
            }
            Assert.Equal(AnimationID.ID.Charge_Right, _Player.CurrentAnimation);
            Assert.InRange(_Player.ChrParam.MP, 5, 6);
            Idle(1);
            Assert.Equal(AnimationID.ID.Idle_Right, _Player.CurrentAnimation);

            // The same input as before now picks Special3, and paying 5 leaves 0 or 1 MP.
            _Game.Pad(PlayerIndex.One, Buttons.B, new Vector2(0, 1));
            Assert.Equal(AnimationID.ID.Special3_Right, _Player.CurrentAnimation);
            Assert.InRange(_Player.ChrParam.MP, 0, 1);
            Idle(60);

            // A hit while charging ends the charge and takes its particles away, also where the hit
            // does not stun.
            _Player.ChrParam.IsDamageWait = false;
            // Emitters already on stage are recorded so Except isolates the one the charge
            // creates; Single fails unless there is exactly one.
            PEmitter[] others = GameFixture.On<PEmitter>(_Stage).ToArray();
            for (int i = 0; i < 10; i++)
            {
                _Game.Pad(PlayerIndex.One, Buttons.RightShoulder);
            }
            PEmitter charge = GameFixture.On<PEmitter>(_Stage).Except(others).Single();
            _Player.Damage(1, 10, Vector2.Zero);
            Idle(40);
            Assert.False(charge.IsActive);
        }

        [Fact]
        public void AnItemHealsAndAWeaponIsPickedUpSwungThrownAndDropped()
        {
            // Single fails unless exactly one active DropItem sits at X 500.
            DropItem potion = GameFixture.On<DropItem>(_Stage).Single(item => item.IsActiveItem && item.Trans.X == 500);
            // HP drops to 100 while HP_MAX stays 100000, so the potion's effect shows uncapped:
            // 100 becomes 120, a heal of 20.
            _Player.ChrParam.HP = 100;
            _Player.Trans.X = potion.Trans.X;
            _Player.Trans.Z = potion.Trans.Z;
            _Game.Pad(PlayerIndex.One, Buttons.X);
            Assert.Equal(120, _Player.ChrParam.HP);
            Assert.DoesNotContain(potion, GameFixture.On<DropItem>(_Stage));
            Idle(2);

            // A weapon resting on the ground, as add_weapon puts one out (landing may break it).
            Weapon weapon = _Stage.DB.GetWeapon("weapon\\knife");
            // The knife is set at the player's X and Z on the ground and marked active, so the
            // next X picks up this very instance.
            weapon.Trans.X = _Player.Trans.X;
            weapon.Trans.Y = 0;
            weapon.Trans.Z = _Player.Trans.Z;
            weapon.IsActiveItem = true;
            _Stage.Add(weapon);
            _Game.Pad(PlayerIndex.One, Buttons.X);
            Assert.Same(weapon, _Player.GetWeapon());
            Idle(2);

            // X with the knife held gives the Katate attack instead of the bare-hand one.
            _Game.Pad(PlayerIndex.One, Buttons.X);
            Assert.Equal(AnimationID.ID.Katate_Atk1_Right, _Player.CurrentAnimation);
            Idle(60);

            // Thrown along the stick it flies forward and comes down as a pickup again.
            _Game.Pad(PlayerIndex.One, Buttons.A, new Vector2(1, 0));
            // Throwing empties the hand at once; 20 frames later the knife is back among the
            // stage's weapons more than 60 units ahead.
            Assert.Null(_Player.GetWeapon());
            Idle(20);
            Assert.Contains(weapon, GameFixture.On<Weapon>(_Stage));
            Assert.True(weapon.Trans.X > _Player.Trans.X + 60);
            // With the knife that far ahead, X is a bare-hand attack again, not a pickup.
            _Game.Pad(PlayerIndex.One, Buttons.X);
            Assert.Equal(AnimationID.ID.Hand_Atk1_Right, _Player.CurrentAnimation);
            Idle(60);

            // A second knife is equipped directly; A with a centered stick drops it into the
            // stage.
            Weapon knife = _Stage.DB.GetWeapon("weapon\\knife");
            _Player.SetWeapon(knife);
            _Game.Pad(PlayerIndex.One, Buttons.A);
            Assert.Null(_Player.GetWeapon());
            Assert.Contains(knife, GameFixture.On<Weapon>(_Stage));
        }
    }
}
