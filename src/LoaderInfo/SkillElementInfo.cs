/*
 * Holds one skill element's settings as public fields with no logic of its own: hit frames and
 * points, attack factor, forces, animation, sound and effect keys, HP and MP cost, and strike
 * info.
 */
using System.Xml.Serialization;
using Microsoft.Xna.Framework;

namespace RenroZo.LoaderInfo {
    /// <summary>
    /// スキルエレメント情報クラス
    /// 各フレーム時間での表示アニメーションや、当たり判定、発動・発生オブジェクトなどの
    /// スキルエレメント情報を制御します。
    /// </summary>
    public class SkillElementInfo {
        public int[] HitFrames;
        public int WaitTime;
        /// <summary>
        /// Entries are nullable, so a slot can hold no point.
        /// </summary>
        public Point?[] HitPoints;
        public float AtkFactor;
        public Vector2 BlowForce;
        public Vector3 Force;
        public string AnimLeft;
        public string AnimRight;
        public int ComboFrame;
        public string SoundKey;
        public int TargetWaitFrame;
        public string[] Throws;
        public string Effect;
        public int UseHP;
        public int UseMP;
        public string HitAfterSoundKey;
        public string HitAfterEffectKey;
        public SkillStrikeInfo StrikeInfo;
    }
}
