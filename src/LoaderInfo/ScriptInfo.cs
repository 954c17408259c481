/*
 * Plain data holders, one for a skill's elements, attack type and range, and one for an effect's
 * motion, life, particle, draw order and camera weight.
 */
using System;
using Microsoft.Xna.Framework;

namespace RenroZo.LoaderInfo
{
    public class SkillItemInfo
    {
        public SkillElementInfo[] SkillElements;
        public string AtkType;
        public Rectangle Range = Rectangle.Empty;
    }

    public class EffectInfo 
    {
        public string Motion;
        public int Life;
        public string Particle;
        public int ZIndex;
        public float CameraWeight;
    }
}
