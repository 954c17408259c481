/*
 * Builds icon and name-image texture tables for a fixed list of character content keys, loading
 * each character's info and looking up the two images it names.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using RenroZo.Data;
using RenroZo.Sound;
using RenroZo.Animation;
using RenroZo.Display;
using RenroZo.RSEffect;
using RenroZo.LoaderInfo;
using RenroZo.RSMath;

namespace RenroZo.Character
{
    class PlayerController
    {
        //公開
        public static Texture2D[] ChrIconList;
        public static Texture2D[] ChrNameImgList;

        //初期化
        public static string[] ChrKeyList = 
        { 
            "chr\\c012", 
            "chr\\c018", 
            "chr\\c013", 
            "chr\\c014" 
        };

        /// <summary>
        /// Must run after DataManager's content manager and image resources are ready; entry a of
        /// both tables belongs to ChrKeyList[a], so the three arrays share one index.
        /// </summary>
        public static void Init()
        {
            ChrIconList = new Texture2D[ChrKeyList.Length];
            ChrNameImgList = new Texture2D[ChrKeyList.Length];

            for (int a = 0; a < ChrKeyList.Length; a++)
            {
                ChrInfo chr_info = DataManager.ContentManager.Load<ChrInfo>(ChrKeyList[a]);
                ChrIconList[a] = DataManager.ImagesResource[chr_info.IconKey];
                ChrNameImgList[a] = DataManager.ImagesResource[chr_info.NameImgKey];
            }
        }
    }
}
