/*
 * Loads the four sprite fonts through DataManager.ContentManager, which must already be set, into
 * an array indexed by the FontType constants.
 */
using Microsoft.Xna.Framework.Graphics;

namespace RenroZo.Data
{
    public class FontDB
    {
        /// <summary>
        /// Each constant is the position of its font in the Fonts array built in the constructor,
        /// so the two orders must match.
        /// </summary>
        public const int FontType_ScenceTitle = 0;
        public const int FontType_Desc = 1;
        public const int FontType_System = 2;
        public const int FontType_Confirm = 3;

        public FontDB()
        {
            Fonts = new SpriteFont[] 
            {
                DataManager.ContentManager.Load<SpriteFont>("font\\scence_title"),
                DataManager.ContentManager.Load<SpriteFont>("font\\desc"),
                DataManager.ContentManager.Load<SpriteFont>("font\\system"),
                DataManager.ContentManager.Load<SpriteFont>("font\\confirm")
            };
        }

        /// <summary>
        /// フォントのインスタンス
        /// </summary>
        public SpriteFont[] Fonts;
    }
}
