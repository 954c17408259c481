/*
 * An invisible screen object that pushes every active player on each update by a fixed per-player
 * vector, set once in Init as the given vector scaled by random factors.
 */
using System;
using System.Collections.Generic;
using RenroZo.Display;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using RenroZo.Core;
using RenroZo.Sound;
using RenroZo.Animation;
using RenroZo.RSEffect;

namespace RenroZo.Character
{
    public class PlayersOperator : BitmapObj
    {
        Vector2[] _Vectors;
        public PlayersOperator(Queue<BitmapObj> queue)
            :base(queue)
        {
            // Four slots; Init and Update index this array by player, so Players must have at most
            // four entries.
            _Vectors = new Vector2[4];
        }

        public void Init(Vector2 vector)
        {
            base.Init(new Rectangle(0,0, 50,50));
            for (int i = 0; i < BitmapScreen.ChrController.Players.Length; i++)
            {
                // Each axis is scaled on its own by a factor in [0.8, 1.0); vector (10, 0) gives
                // each player an X push between 8 and 10 and no Y push.
                _Vectors[i] = vector * new Vector2(0.8f+(float)RenroZoMain.Random.NextDouble()*0.2f, 0.8f + (float)RenroZoMain.Random.NextDouble() * 0.2f);
            }
        }

        public override void Update(GameTime gameTime)
        {
            for (int i = 0; i < BitmapScreen.ChrController.Players.Length; i++)
            {
                PlayerObj p = BitmapScreen.ChrController.Players[i];
                if (p.IsActive)
                {
                    p.Move(_Vectors[i].X, _Vectors[i].Y);
                }
            }
        }

        public override void Draw(Graphics g, RenroZo.Camera.Camera2D camera)
        {
            
        }
    }
}
