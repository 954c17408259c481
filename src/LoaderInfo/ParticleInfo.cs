using Microsoft.Xna.Framework;
using RenroZo.Data;
using RenroZo.RSEffect.Particle;

namespace RenroZo.LoaderInfo
{
    /// <summary>
    /// パーティクル情報
    /// </summary>
    public class ParticleInfo
    {
        /// <summary>
        /// パーティクルの寿命
        /// </summary>
        public int Life;
        /// <summary>
        /// パーティクルの寿命のランダム幅
        /// </summary>
        public int LifeRandom;
        /// <summary>
        /// 一定時間に出力するパーティクルの数
        /// </summary>
        public float OutPutStart;
        /// <summary>
        /// 一定時間に出力するパーティクルの数の減少割合
        /// </summary>
        public float OutPutEnd;
        /// <summary>
        /// 一定時間に出力するパーティクルの横幅
        /// </summary>
        public int Width;
        /// <summary>
        /// 一定時間に出力するパーティクルの縦幅
        /// </summary>
        public int Height;
        /// <summary>
        /// パーティクルとして描画するエフェクトのキー
        /// </summary>
        public string RenderObjectKey;
        /// <summary>
        /// パーティクルの初期状態
        /// </summary>
        public ParticleParameter BaseParameter;
        /// <summary>
        /// パーティクルのランダム幅
        /// </summary>
        public ParticleParameter RandomParameter;
        /// <summary>
        /// パーティクルを構成するエフェクトの描画タイプ
        /// </summary>
        public int RenderType;
        /// <summary>
        /// パーティクルの描画奥行き優位性
        /// </summary>
        public int ZIndex;
        /// <summary>
        /// パーティクルのカメラ移動による描画段階への影響
        /// </summary>
        public float CameraWeight;

        /// <summary>
        /// Values match the int RenderType field.
        /// </summary>
        public enum ParticleRenderType
        {
            /// <summary>
            /// Draws each particle from a still image.
            /// </summary>
            BitmapObj = 0,
            /// <summary>
            /// Draws each particle from a motion animation.
            /// </summary>
            BitmapAnimationObj = 1
        }
    }
}
