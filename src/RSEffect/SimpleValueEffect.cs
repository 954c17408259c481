/*
 * Drives the value1 parameter of the color effect from a start value to an end value over a play
 * time, writing the same number into all four components.
 */
using Microsoft.Xna.Framework.Graphics;
using RenroZo.Data;
using Microsoft.Xna.Framework;

namespace RenroZo.RSEffect
{
    public class SimpleValueEffect : EffectItem
    {
        float _start_value;
        float _end_value;

        public SimpleValueEffect()
        {
            Effect = DataManager.ContentManager.Load<Effect>(@"effect\color");
            Effect.Parameters["value1"].SetValue(new Vector4(0));
        }

        public void Init(int playtime, float start_value,float end_value)
        {
            Init(playtime);
            _start_value = start_value;
            // Stores the span rather than the end value: a start of 0.2 and an end of 1 keep 0.8,
            // so a CurrentValue of 0.5 writes 0.6.
            _end_value = end_value - _start_value;
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            if (!IsActive)
            {
                return;
            }
            Effect.Parameters["value1"].SetValue(new Vector4(_start_value + CurrentValue * _end_value));
        }
    }
}
