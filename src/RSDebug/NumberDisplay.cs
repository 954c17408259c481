/*
 * Draws a whole number with one texture per digit inside its own SpriteBatch Begin and End pair,
 * so it must not be called while that batch is already begun.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using RenroZo.RSMath;

namespace RenroZo.RSDebug
{
    class NumberDisplay
    {
        public Texture2D[] _Images;
        
        public NumberDisplay(Texture2D[] images)
        {
            _Images = images;
        }

        public void Draw(SpriteBatch spriteBatch, int value, int x, int y)
        {
            spriteBatch.Begin();
            // Digit count from log10: 345 gives 3. Zero has no log and is one digit.
            int digits = value > 0 ? (int)(Math.Log10(value)+1) : 1;
            for (int i = 0; i < digits; i++)
            {
                int number = RSMath.Lib.NumberAt(value, i);
                // Index 0 lands furthest right at x + digits × 15, and each later index sits 15
                // pixels further left.
                spriteBatch.Draw(_Images[number], new Vector2((digits-i)*15 + x, y), Color.White);
            }
            spriteBatch.End();
        }
    }
}
