/*
 * Plain data for one weapon: image and resource keys, rectangle, forces, hit points, damage,
 * attach and image lists, a wait frame count, and sound and effect keys for use, hit and landing.
 */
using Microsoft.Xna.Framework;

namespace RenroZo.LoaderInfo
{
    public class WeaponInfo
    {
        public string ImageKey;
        public Vector2 ThrowForce = Vector2.Zero;
        public Rectangle Rect = Rectangle.Empty;
        public string SkillName;
        public int HP;
        public int Damage;
        public string[] AttachList;
        public string[] ImageList;
        public Vector2 BlowForce = Vector2.Zero;
        public int TargetWaitFrame;
        public string SoundKey_HitAfter;
        public string HitAfterEffectKey;
        public string ResourceKey;
        public string SoundKey_Use;
        public string SoundKey_LandAfter;
    }
}
