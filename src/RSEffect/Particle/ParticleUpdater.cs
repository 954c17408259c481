/*
 * Drives one particle drawn through a BitmapObj. Init resets the clock and rolls a parameter set
 * from base and random parameters. Update turns scaled elapsed time into progress from 0 to 1,
 * moves the object along three velocity components, and computes alpha, rotation and scale, which
 * Draw passes to the object. IsEnd only reports that the life time has passed; movement continues
 * as long as Update is called.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using RenroZo.Data;
using RenroZo.Camera;
using RenroZo.Animation;
using RenroZo.LoaderInfo;

namespace RenroZo.RSEffect.Particle
{
    public class ParticleUpdater
    {
        //パラメータ
        private ParticleParameter _Params;

        //時間制御
        private float _CurrentTime;

        //計算
        private float _Rad;
        private float _Alpha;
        private Vector2 _Scale;

        //表示
        private Display.BitmapObj RenderObj;

        //終了したか
        public bool IsEnd;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="draw_obj"></param>
        public ParticleUpdater(Display.BitmapObj draw_obj)
        {
            RenderObj = draw_obj;
            _Params = new ParticleParameter();

        }
        public void Init(ParticleParameter base_parameter, ParticleParameter random_parameter)
        {
            _CurrentTime = 0f;
            IsEnd = false;

            ParticleParameter.RandomParameter(base_parameter, random_parameter, _Params);
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="gameTime"></param>
        public void Update(GameTime gameTime)
        {
            _CurrentTime += (gameTime.ElapsedGameTime.Milliseconds * TimeManager.Scale);

            float par =(_CurrentTime / _Params.Life);

            // Clamps progress once the life is exceeded; for example, Life 1000 with 1200 ms
            // elapsed gives par 1 and sets IsEnd.
            if (_CurrentTime > _Params.Life)
            {
                par = 1f;
                IsEnd = true;
            }

            //座標計算
            float speed1 = _Params.Speed1 + (_Params.SpeedAdd1 * par);
            float dir1 = _Params.Dir1 + (_Params.DirAdd1 * par);
            float speed2 = _Params.Speed2 + (_Params.SpeedAdd2 * par);
            float dir2 = _Params.Dir2 + (_Params.DirAdd2 * par);
            float speed3 = _Params.Speed3 + (_Params.SpeedAdd3 * par);
            float dir3 = _Params.Dir3 + (_Params.DirAdd3 * par);

            // Each component moves the object by speed times TimeManager.Scale per call, not per
            // millisecond, so the distance covered depends on how often Update runs.
            RenderObj.Trans.X += (float)Math.Cos(dir1) * speed1 * TimeManager.Scale;
            RenderObj.Trans.Y += (float)Math.Sin(dir1) * speed1 * TimeManager.Scale;
            RenderObj.Trans.X += (float)Math.Cos(dir2) * speed2 * TimeManager.Scale;
            RenderObj.Trans.Y += (float)Math.Sin(dir2) * speed2 * TimeManager.Scale;
            RenderObj.Trans.X += (float)Math.Cos(dir3) * speed3 * TimeManager.Scale;
            RenderObj.Trans.Y += (float)Math.Sin(dir3) * speed3 * TimeManager.Scale;

            //不透明度計算
            _Alpha = _Params.AlphaStart + _Params.AlphaEnd * par;

            //回転計算
            if (_Params.IsRadDir)
                _Rad = dir1 + dir2 + dir3;
            else
                _Rad = _Params.Rad + _Params.RadAdd * par;

            //拡大率計算
            float scale_t1 = _Params.ScaleDirStart1 + par * _Params.ScaleDirEnd1;
            // X uses the sine and Y the cosine of the same angle, so Scale1 and Scale2 push the
            // two axes out of phase; with ScaleDirStart1 0 and ScaleDirEnd1 0, X gets none of
            // Scale1 and Y gets all of it. Alpha above adds AlphaEnd times progress, so AlphaEnd
            // is a change, not a target.
            float scale_t2 = _Params.ScaleDirStart2 + par * _Params.ScaleDirEnd2;
            _Scale.X = _Params.Scale + (float)Math.Sin(scale_t1) * _Params.Scale1 +(float)Math.Sin(scale_t2)*_Params.Scale2;
            _Scale.Y = _Params.Scale + (float)Math.Cos(scale_t1) * _Params.Scale1 +(float)Math.Cos(scale_t2)*_Params.Scale2;
        }
        public void Draw(Display.Graphics g, Camera2D camera)
        {
            RenderObj.Draw(g, camera, _Rad, _Alpha, _Scale);
        }
    }
}
