/*
 * Holds a trap's settings as plain fields, most matching Trap.Init's parameters one to one. Motion
 * and ThrowKey are strings where Init takes a MotionList and a ThrowParameter, and
 * DefaultShowTimer has no Init counterpart.
 */
using Microsoft.Xna.Framework;

namespace RenroZo.LoaderInfo
{
    public class TrapInfo
    {
        public string Motion;

        public int ZIndex;

        public float CameraWeight;

        public Rectangle AtkRange;

        public int AtkValue;

        public Vector2 BlowForce;

        public int TargetWaitFrame;

        public string HitEffectKey;

        public string HitAfterSoundKey;

        public Vector3 Speed;

        public Vector3 SpeedAdd;

        public int ShowTimer;

        public int DefaultShowTimer;

        public int MoveTimer;

        public int RemoveTimer;

        public string ShowSoundKey;

        public bool IsShadow;

        public string ThrowKey;
    }
}
