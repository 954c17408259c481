/*
 * Turns a ThrowInfo into the runtime settings of a thrown object. Plain values are copied field by
 * field. The particle name is resolved into a loaded ParticleInfo, and the hit and land follow-ups
 * are wrapped in ThrowAfter objects.
 */
using Microsoft.Xna.Framework;

using RenroZo.Character;
using RenroZo.Data;
using RenroZo.LoaderInfo;

namespace RenroZo.Display.Magic {
    public class ThrowParameter {

        public string ImageKey;
        public int Damage;
        public Vector2 ThrowForce = Vector2.Zero;
        public Vector2 BlowForce = Vector2.Zero;
        public int TargetWaitFrame;
        public int OffsetY;
        public bool UseShadow = true;
        public Point RotSpeed = Point.Zero;
        public ParticleInfo Particle;

        public ThrowAfter HitAfter;
        public ThrowAfter LandAfter;

        public float Friction;
        public float Gravity;

        public int Life;
        public string HitAfterSoundKey;
        public string HitAfterEffectKey;
        public string MotionKey;
        public int IdleSoundTick;
        public string IdleSoundKey;

        public bool IsMoveForDir;

        public ThrowParameter(ThrowInfo throw_info) {
            ImageKey = throw_info.ImageKey;
            Damage = throw_info.Damage;
            ThrowForce = throw_info.ThrowForce;
            BlowForce = throw_info.BlowForce;
            TargetWaitFrame = throw_info.TargetWaitFrame;
            OffsetY = throw_info.OffsetY;
            UseShadow = throw_info.UseShadow;
            RotSpeed = throw_info.RotSpeed;

            // The particle is loaded through the shared content manager only when the name is not
            // the empty string; otherwise Particle stays null.
            if (throw_info.Particle != "") {
                Particle = DataManager.ContentManager.Load<ParticleInfo>(throw_info.Particle);
            }

            // HitAfter and LandAfter stay null when the source has none, so code reading them has
            // to check for null first.
            if (throw_info.HitAfter != null) {
                HitAfter = new ThrowAfter(throw_info.HitAfter);
            }

            if (throw_info.LandAfter != null) {
                LandAfter = new ThrowAfter(throw_info.LandAfter);
            }

            // Friction, Gravity and the other numbers are copied as given; nothing here limits
            // their range.
            Friction = throw_info.Friction;
            Gravity = throw_info.Gravity;

            Life = throw_info.Life;
            HitAfterSoundKey = throw_info.HitAfterSoundKey;
            HitAfterEffectKey = throw_info.HitAfterEffectKey;
            MotionKey = throw_info.MotionKey;
            IdleSoundTick = throw_info.IdleSoundTick;
            IdleSoundKey = throw_info.IdleSoundKey;
            IsMoveForDir = throw_info.IsMoveForDir;
        }
    }
}
