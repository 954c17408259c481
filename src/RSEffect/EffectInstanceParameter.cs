using RenroZo.LoaderInfo;

namespace RenroZo.RSEffect
{
    /// <summary>
    /// エフェクトのインスタンスパラメータ
    /// </summary>
    public class EffectInstanceParameter
    {
        /// <summary>
        /// モーションファイル
        /// </summary>
        public string Motion;

        /// <summary>
        /// 生存時間
        /// </summary>
        public int Life;
        /// <summary>
        /// パーティクル
        /// </summary>
        public RenroZo.LoaderInfo.ParticleInfo Particle;

        /// <summary>
        /// ZIndex
        /// </summary>
        public int ZIndex;
        /// <summary>
        /// カメラ影響度
        /// </summary>
        public float CameraWeight;

        /// <summary>
        /// エフェクトの基本的なインスタンスパラメータ
        /// </summary>
        /// <param name="effect_info"></param>
        public EffectInstanceParameter(EffectInfo effect_info)
        {
            this.Motion = effect_info.Motion;
            this.Life = effect_info.Life;
            this.ZIndex = effect_info.ZIndex;
            this.CameraWeight = effect_info.CameraWeight;
            // The particle is loaded only when a path is given, and the path must not be null
            // because of the comparison. Otherwise Particle stays null.
            if (effect_info.Particle != ""){

                // The load goes through the shared ContentManager, so repeated paths get the
                // cached asset.
                this.Particle = Data.DataManager.ContentManager.Load
                <LoaderInfo.ParticleInfo>(effect_info.Particle);
            }
        }
    }
}
