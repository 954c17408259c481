using Microsoft.Xna.Framework;
using System;
using RenroZo.Character;

namespace RenroZo.LoaderInfo
{
    /// <summary>
    /// シーン部品
    /// </summary>
    public class SceneItemInfo
    {
        /// <summary>
        /// 描画座標：X
        /// </summary>
        public int X;
        /// <summary>
        /// 描画座標：Y
        /// </summary>
        public int Y;
        /// <summary>
        /// 深度
        /// </summary>
        public int Z;
        /// <summary>
        /// 優先度
        /// </summary>
        public int ZIndex;
        /// <summary>
        /// カメラ重量
        /// </summary>
        public float CameraWeight;
        /// <summary>
        /// ファイル名
        /// </summary>
        public string FileName;
        /// <summary>
        /// 画像の種類
        /// </summary>
        public int Type;
        /// <summary>
        /// キャラクタＩＤ
        /// </summary>
        public string ChrID;

        /// <summary>
        /// Only relevant to items of type Chr, as is ChrID.
        /// </summary>
        public ChrEvent ChrEvent;
        /// <summary>
        /// シーンデータ用　横のインデックス
        /// </summary>
        public int XIndex;


    }
}
