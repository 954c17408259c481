using RenroZo.Display.Magic;

namespace RenroZo.LoaderInfo
{
    /// <summary>
    /// 着弾効果
    /// </summary>
    public class ThrowAfterInfo
    {
        /// <summary>
        /// エフェクトの置き場のキー
        /// </summary>
        public string Effect;

        /// <summary>
        /// バンブ効果
        /// </summary>
        public ThrowAfterBomb Bomb;
    }
}
