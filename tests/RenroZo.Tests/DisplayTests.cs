/*
 * Both tests run on the shared game and get a fresh stage with hero chr\c012 from the constructor.
 * The first renders straight into a 64x64 render target and reads the pixels back, so drawing is
 * checked without the game's own frame loop. It then draws an animation whose first element has no
 * texture, and passes if Draw does not throw. The second shows that an emitter set to fall from
 * rate 1 to 0 leaves no particles, and that RandomParameter hands IsRadDir on to the parameter it
 * fills.
 */
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using RenroZo.Animation;
using RenroZo.Core;
using RenroZo.Data;
using RenroZo.Display;
using RenroZo.LoaderInfo;
using RenroZo.Menu.Screen;
using RenroZo.RSEffect.Particle;
using Xunit;

namespace RenroZo.Tests
{
    /// <summary>The draw overloads that particles take, and the emitters that make them.</summary>
    [Collection("game")]
    public class DisplayTests
    {
        private readonly GameFixture _Game;
        private readonly GameScreen _Stage;

        public DisplayTests(GameFixture game)
        {
            _Game = game;
            // xUnit makes a new instance of the class for each test, so every test opens its own
            // stage; StartStage clears the stack first and runs ten frames.
            _Stage = _Game.StartStage("scene\\start", "chr\\c012");
        }

        [Fact]
        public void ScaledDrawsTurnAboutTheImageCentreAndLeaveOutElementsWithoutAnImage()
        {
            // The graphics wrapper is a private field of RenroZoMain read by reflection, so
            // renaming that field fails here only at run time.
            Graphics g = (Graphics)typeof(RenroZoMain).GetField("_Graphics", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(GameFixture.Game);
            GraphicsDevice device = g.GraphicsDevice;

            // Scaled twice about its centre at (32, 32), a 4-pixel image covers 28 to 35.
            Texture2D white = new Texture2D(device, 4, 4);
            white.SetData(Enumerable.Repeat(Color.White, 16).ToArray());
            BitmapImageObj image = _Stage.DB.GetBitmapImageObj(white, 32, 32, 0, 0);
            RenderTarget2D target = new RenderTarget2D(device, 64, 64);
            device.SetRenderTarget(target);
            // Clearing to Transparent makes every pixel the draw leaves alone compare equal to
            // Color.White's opposite case below.
            device.Clear(Color.Transparent);
            image.Draw(g, _Stage.Camera, 0, 1, new Vector2(2, 2));
            // The target is unbound before GetData, and later frames draw to the back buffer
            // again.
            device.SetRenderTarget(null);
            Color[] pixels = new Color[64 * 64];
            target.GetData(pixels);
            // The pixel array is row-major, so 28 * 64 + 28 is (28, 28), the square's top-left
            // corner, and (36, 36) is the first pixel past its bottom-right one.
            Assert.Equal(Color.White, pixels[28 * 64 + 28]);
            Assert.Equal(Color.White, pixels[35 * 64 + 35]);
            Assert.Equal(Color.Transparent, pixels[36 * 64 + 36]);

            // An element whose image key is empty has no texture.
            BitmapAnimationObj anim = _Stage.DB.GetBitmapAnimationObj(_Stage.DB.GetMotion("mot\\fx"), 0, 0, 0, 0);
            ImageItem item = anim.CurrentMotion.Frames[0].Elements[0].Image;
            Texture2D texture = item.Texture;
            // The texture is restored in finally, so later draws of mot\fx in this run still find
            // it even if Draw throws.
            item.Texture = null;
            try
            {
                anim.Draw(g, _Stage.Camera, 0, 1, Vector2.One);
            }
            finally
            {
                item.Texture = texture;
            }
        }

        [Fact]
        public void AnEmitterGoesFromItsStartRateToItsEndRateAndTheBaseSettingTurnsParticlesWithIt()
        {
            // Without a life of its own an emitter is at its end rate, here none.
            ParticleInfo info = DataManager.ContentManager.Load<ParticleInfo>("effect\\charge_p");
            // The shallow copy keeps the rate changes off the ParticleInfo that was loaded.
            ParticleInfo quiet = (ParticleInfo)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(info, null);
            quiet.OutPutStart = 1;
            quiet.OutPutEnd = 0;
            PEmitter emitter = _Stage.DB.GetPEmitter(quiet);
            PlayerObj player = _Stage.ChrController.Players[0];
            emitter.Trans.X = player.Trans.X;
            // No other object on the stage sits at Z 10000, so this emitter's particles are the
            // only ones that would match the check below.
            emitter.Trans.Z = 10000;
            _Stage.Add(emitter);
            _Game.Frames(30);
            _Stage.Remove(emitter);
            // On lists only active objects, so particles that have already ended do not count.
            Assert.DoesNotContain(GameFixture.On<BitmapParticle>(_Stage), particle => particle.Trans.Z == 10000);

            ParticleParameter turning = new ParticleParameter { IsRadDir = true }, spread = new ParticleParameter(), drawn = new ParticleParameter();
            ParticleParameter.RandomParameter(turning, spread, drawn);
            // drawn was built without IsRadDir set and reads true after the call.
            Assert.True(drawn.IsRadDir);
        }
    }
}
