using System.Collections.Generic;
using RenroZo.Display;
using RenroZo.Animation;
using RenroZo.Camera;
using Microsoft.Xna.Framework;

namespace RenroZo.RSEffect.Particle
{
	/// <summary>
	/// パーティクル用アニメーションクラス
	/// </summary>
	public class AnimationParticle : BitmapAnimationObj
	{
		/// <summary>
		/// Handles the particle's movement, drawing and lifetime in place of the base animation
		/// drawing.
		/// </summary>
		ParticleUpdater _PUpdater;
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="queue">キュー</param>
		public AnimationParticle ( Queue<BitmapObj> queue )
			: base ( queue )
		{
			_PUpdater = new ParticleUpdater ( this );
		}

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="x">X座標</param>
		/// <param name="y">Y座標</param>
		/// <param name="z">Z座標</param>
		public void Init ( ParticleParameter base_parameter, ParticleParameter random_parameter, MotionList motion_list, float x, float y, float z, int z_index, float camera_weight )
		{
			// Random start is off so each particle plays its motion from the first frame.
			Init ( motion_list, x, y, z, z_index, camera_weight, false);			
			_PUpdater.Init ( base_parameter, random_parameter );
		}

		/// <summary>
		/// 更新
		/// </summary>
		public override void Update(GameTime gameTime)
		{
			base.Update(gameTime);

			_PUpdater.Update ( gameTime );
			// The particle removes itself from the screen once its updater reports it finished.
			if ( _PUpdater.IsEnd ) {
				BitmapScreen.Remove ( this );
			}
		}

		/// <summary>
		/// 描画
		/// </summary>
		/// <param name="g">グラフィックソース</param>
		/// <param name="camera">カメラ</param>
		public override void Draw ( Graphics g, Camera2D camera )
		{
			// Drawing goes entirely through the updater so the particle's parameters apply.
			_PUpdater.Draw ( g, camera );
		}
	}    //Class AnimationParticle END
}    //Namespace END
