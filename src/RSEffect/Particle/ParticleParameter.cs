/*
 * Holds particle values for life, speeds, alpha, angle, directions and scales. RandomParameter
 * fills one instance from a base instance and a range instance by adding a random share of each
 * range value to its base.
 */
using System;
using RenroZo.Core;

namespace RenroZo.RSEffect.Particle
{
    public class ParticleParameter
    {
        public float CameraWeight;
        public int Life;

        /// <summary>
        /// Each numbered speed, direction and scale field is a separate value, and RandomParameter
        /// handles each one the same way.
        /// </summary>
        public float Speed1;
        public float SpeedAdd1;

        public float Speed2;
        public float SpeedAdd2;

        public float Speed3;
        public float SpeedAdd3;

        public float AlphaStart;
        public float AlphaEnd;

        public float Rad;
        public float RadAdd;

        public float Dir1;
        public float DirAdd1;

        public float Dir2;
        public float DirAdd2;

        public float Dir3;
        public float DirAdd3;

        public float Scale;

        public float ScaleDirStart1;
        public float ScaleDirEnd1;

        public float ScaleDirStart2;
        public float ScaleDirEnd2;

        public float Scale1;
        public float Scale2;

        /// <summary>
        /// エミッタの方向からランダムにするかどうか
        /// </summary>
        public bool IsRadDir;

        /// <summary>
        /// Each field becomes a + rand * b, with rand in [0, 1); writing into dst changes the
        /// caller's instance.
        /// </summary>
        public static void RandomParameter(ParticleParameter a,ParticleParameter b,ParticleParameter dst)
        {
                // Each field takes its own random draw, so the fields vary independently; a base
                // of 10 with a range of 4 gives a value from 10 up to, but not including, 14.
                dst.CameraWeight = a.CameraWeight + (float)(RenroZoMain.Random.NextDouble() * b.CameraWeight);
                // The random share is truncated to an integer, so a base of 30 with a range of 5
                // gives 30 to 34 and never 35.
                dst.Life = a.Life + (int)(RenroZoMain.Random.NextDouble() * b.Life);

                // A negative range pushes the result below the base instead; a base of 2 with a
                // range of -1 gives values in (1, 2].
                dst.Speed1 = a.Speed1 + (float)(RenroZoMain.Random.NextDouble() * b.Speed1);
                dst.SpeedAdd1 = a.SpeedAdd1 + (float)(RenroZoMain.Random.NextDouble() * b.SpeedAdd1);

                dst.Speed2 = a.Speed2 + (float)(RenroZoMain.Random.NextDouble() * b.Speed2);
                dst.SpeedAdd2 = a.SpeedAdd2 + (float)(RenroZoMain.Random.NextDouble() * b.SpeedAdd2);

                dst.Speed3 = a.Speed3 + (float)(RenroZoMain.Random.NextDouble() * b.Speed3);
                dst.SpeedAdd3 = a.SpeedAdd3 + (float)(RenroZoMain.Random.NextDouble() * b.SpeedAdd3);

                // The result is not clamped, so a base of 0.8 with a range of 0.5 can give up to
                // just under 1.3.
                dst.AlphaStart = a.AlphaStart + (float)(RenroZoMain.Random.NextDouble() * b.AlphaStart);
                dst.AlphaEnd = a.AlphaEnd + (float)(RenroZoMain.Random.NextDouble() * b.AlphaEnd);

                dst.Rad = a.Rad + (float)(RenroZoMain.Random.NextDouble() * b.Rad);
                dst.RadAdd = a.RadAdd + (float)(RenroZoMain.Random.NextDouble() * b.RadAdd);

                dst.Dir1 = a.Dir1 + (float)(RenroZoMain.Random.NextDouble() * b.Dir1);
                dst.DirAdd1 = a.DirAdd1 + (float)(RenroZoMain.Random.NextDouble() * b.DirAdd1);

                dst.Dir2 = a.Dir2 + (float)(RenroZoMain.Random.NextDouble() * b.Dir2);
                dst.DirAdd2 = a.DirAdd2 + (float)(RenroZoMain.Random.NextDouble() * b.DirAdd2);

                dst.Dir3 = a.Dir3 + (float)(RenroZoMain.Random.NextDouble() * b.Dir3);
                dst.DirAdd3 = a.DirAdd3 + (float)(RenroZoMain.Random.NextDouble() * b.DirAdd3);

                // Start and end values are drawn separately and are not kept in order; with a base
                // of 1 and a range of 1 for both, a start of 1.9 and an end of 1.2 can occur.
                dst.Scale = a.Scale + (float)(RenroZoMain.Random.NextDouble() * b.Scale);

                dst.ScaleDirStart1 = a.ScaleDirStart1 + (float)(RenroZoMain.Random.NextDouble() * b.ScaleDirStart1);
                dst.ScaleDirEnd1 = a.ScaleDirEnd1 + (float)(RenroZoMain.Random.NextDouble() * b.ScaleDirEnd1);
                dst.ScaleDirStart2 = a.ScaleDirStart2 + (float)(RenroZoMain.Random.NextDouble() * b.ScaleDirStart2);
                dst.ScaleDirEnd2 = a.ScaleDirEnd2 + (float)(RenroZoMain.Random.NextDouble() * b.ScaleDirEnd2);
                dst.Scale1 = a.Scale1 + (float)(RenroZoMain.Random.NextDouble() * b.Scale1);
                dst.Scale2 = a.Scale2 + (float)(RenroZoMain.Random.NextDouble() * b.Scale2);

                // Random direction is a base setting; the random range has no say in it.
                dst.IsRadDir = a.IsRadDir;
        }
    }
}
