/*
 * Holds plain data for one skill strike: a Frame, optional sound and effect keys, and a
 * ThrowAfterBomb.
 */
using RenroZo.Display.Magic;


namespace RenroZo.LoaderInfo
{
    public class SkillStrikeInfo
    {
        public int Frame;

        /// <summary>
        /// 効果音キー
        /// </summary>
        public string SoundKey;

        /// <summary>
        /// エフェクトキー
        /// </summary>
        public string EffectKey;

        public ThrowAfterBomb Bomb;

    }
}
