using Microsoft.Xna.Framework;

namespace RenroZo.LoaderInfo
{
    /// <summary>
    /// シーン部品の種類
    /// </summary>
    public class SceneItemType
    {
        /// <summary>
        /// マップ画像
        /// </summary>
        public static int Image = 0;
        /// <summary>
        /// キャラクタ
        /// </summary>
        public static int Chr = 1;
        /// <summary>
        /// 静的モーション
        /// </summary>
        public static int Motion = 2;
        /// <summary>
        /// トラップ
        /// </summary>
        public static int Trap = 3;

    }
}
