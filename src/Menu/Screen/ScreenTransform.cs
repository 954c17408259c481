using Microsoft.Xna.Framework;

namespace RenroZo.Menu.Screen
{
    /// <summary>
    /// 位置と不透明度で構成される変換情報
    /// </summary>
    public class ScreenTransform
    {
        /// <summary>
        /// 位置
        /// </summary>
        public Vector2 Position;
        /// <summary>
        /// 不透明度
        /// </summary>
        public float Alpha;

        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public ScreenTransform()
        {
            // The default is an untransformed, fully opaque state.
            Position = Vector2.Zero;
            Alpha = 1f;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="position">位置</param>
        /// <param name="alpha">不透明度</param>
        public ScreenTransform(Vector2 position, float alpha)
        {
            // Alpha is stored as given, with no clamping to the 0..1 range.
            Position = position;

            Alpha = alpha;
        }
    }
}
