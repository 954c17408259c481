/*
 * A screen particle whose motion and drawing are handed to a ParticleUpdater created once in the
 * constructor. Init sets up the image object and then the updater. Each Update runs the base
 * update, then the updater, and removes the particle from the screen once the updater reports it
 * has ended.
 */
using System.Collections.Generic;
using RenroZo.Display;
using Microsoft.Xna.Framework;
using RenroZo.Camera;
using Microsoft.Xna.Framework.Graphics;

namespace RenroZo.RSEffect.Particle
{
    public class BitmapParticle : BitmapImageObj
    {
        private ParticleUpdater _PUpdater;
        
        public BitmapParticle(Queue<BitmapObj> queue)
            :base(queue)
        {
            _PUpdater = new ParticleUpdater(this);
        }

        public void Init(ParticleParameter base_parameter, ParticleParameter random_parameter, Texture2D Image, float x, float y, float z, int z_index, float camera_weight)
        {
            Init(Image, x, y, z, z_index, camera_weight);
            _PUpdater.Init(base_parameter, random_parameter);
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            _PUpdater.Update(gameTime);
            if (_PUpdater.IsEnd)
            {
                BitmapScreen.Remove(this);
            }
        }

        public override void Draw(Display.Graphics g, Camera2D camera)
        {
            // Only the updater draws; the base image drawing is not called.
            _PUpdater.Draw(g, camera);
        }
    }
}
