using System;
using RenroZo.Core;

namespace RenroZo.RSEffect.Particle
{
    /// <summary>
    /// Particle settings; the same type holds a base value, a random range and the sampled result.
    /// </summary>
    public class ParticleParameter
    {
        public float CameraWeight;
        public int Life;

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
        /// Each field becomes a + rand * b, with rand in [0, 1); writing into src changes the
        /// caller's instance.
        /// </summary>
        public static void RandomParameter(ParticleParameter a,ParticleParameter b,ParticleParameter src)
        {
                // For example a = 100 and b = 50 give a value from 100 up to but not including
                // 150; b = 0 always gives a.
                src.CameraWeight = a.CameraWeight + (float)(RenroZoMain.Random.NextDouble() * b.CameraWeight);
                // The cast to int drops the fraction, so Life ranges from a.Life to a.Life +
                // b.Life - 1 when b.Life is positive.
                src.Life = a.Life + (int)(RenroZoMain.Random.NextDouble() * b.Life);

                src.Speed1 = a.Speed1 + (float)(RenroZoMain.Random.NextDouble() * b.Speed1);
                src.SpeedAdd1 = a.SpeedAdd1 + (float)(RenroZoMain.Random.NextDouble() * b.SpeedAdd1);

                src.Speed2 = a.Speed2 + (float)(RenroZoMain.Random.NextDouble() * b.Speed2);
                src.SpeedAdd2 = a.SpeedAdd2 + (float)(RenroZoMain.Random.NextDouble() * b.SpeedAdd2);

                src.Speed3 = a.Speed3 + (float)(RenroZoMain.Random.NextDouble() * b.Speed3);
                src.SpeedAdd3 = a.SpeedAdd3 + (float)(RenroZoMain.Random.NextDouble() * b.SpeedAdd3);

                src.AlphaStart = a.AlphaStart + (float)(RenroZoMain.Random.NextDouble() * b.AlphaStart);
                src.AlphaEnd = a.AlphaEnd + (float)(RenroZoMain.Random.NextDouble() * b.AlphaEnd);

                src.Rad = a.Rad + (float)(RenroZoMain.Random.NextDouble() * b.Rad);
                src.RadAdd = a.RadAdd + (float)(RenroZoMain.Random.NextDouble() * b.RadAdd);

                src.Dir1 = a.Dir1 + (float)(RenroZoMain.Random.NextDouble() * b.Dir1);
                src.DirAdd1 = a.DirAdd1 + (float)(RenroZoMain.Random.NextDouble() * b.DirAdd1);

                src.Dir2 = a.Dir2 + (float)(RenroZoMain.Random.NextDouble() * b.Dir2);
                src.DirAdd2 = a.DirAdd2 + (float)(RenroZoMain.Random.NextDouble() * b.DirAdd2);

                src.Dir3 = a.Dir3 + (float)(RenroZoMain.Random.NextDouble() * b.Dir3);
                src.DirAdd3 = a.DirAdd3 + (float)(RenroZoMain.Random.NextDouble() * b.DirAdd3);

                src.Scale = a.Scale + (float)(RenroZoMain.Random.NextDouble() * b.Scale);

                src.ScaleDirStart1 = a.ScaleDirStart1 + (float)(RenroZoMain.Random.NextDouble() * b.ScaleDirStart1);
                src.ScaleDirEnd1 = a.ScaleDirEnd1 + (float)(RenroZoMain.Random.NextDouble() * b.ScaleDirEnd1);
                src.ScaleDirStart2 = a.ScaleDirStart2 + (float)(RenroZoMain.Random.NextDouble() * b.ScaleDirStart2);
                src.ScaleDirEnd2 = a.ScaleDirEnd2 + (float)(RenroZoMain.Random.NextDouble() * b.ScaleDirEnd2);
                src.Scale1 = a.Scale1 + (float)(RenroZoMain.Random.NextDouble() * b.Scale1);
                src.Scale2 = a.Scale2 + (float)(RenroZoMain.Random.NextDouble() * b.Scale2);

                // Random direction is a base setting; the random range has no say in it.
                src.IsRadDir = a.IsRadDir;
        }
    }
}
