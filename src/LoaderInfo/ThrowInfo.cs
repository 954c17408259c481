/*
 * Plain data holder for a thrown object: image key, damage, target wait frames, launch and blow
 * forces, friction, gravity, spin, lifetime, shadow and offset, plus keys for motion, particles,
 * sounds, effects and the follow-up behaviour on hit or landing. Forces and spin default to zero
 * and the shadow defaults to on.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace RenroZo.LoaderInfo
{
  public class ThrowInfo
  {
    public string ImageKey;
    public int Damage;
    public int TargetWaitFrame;
    public Vector2 ThrowForce = Vector2.Zero;
    public Vector2 BlowForce = Vector2.Zero;
    public bool UseShadow = true;
    public int OffsetY;
    public string Particle;
    public ThrowAfterInfo HitAfter;
    public ThrowAfterInfo LandAfter;

    public float Friction;
    public float Gravity;
    public Point RotSpeed = Point.Zero;
    public int Life;
    public string HitAfterSoundKey;
    public string HitAfterEffectKey;
    public string MotionKey;

    public int IdleSoundTick;
    public string IdleSoundKey;
    public bool IsMoveForDir;
  }
}
