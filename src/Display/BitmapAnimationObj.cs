/*
 * Plays frame-based motions from a MotionList on top of BitmapObj. Init or SetMotionList selects
 * the idle-left motion, and SetAnimation switches motions and picks a start frame. Update advances
 * the fractional CurrentFrame by FrameFactor times the shared time scale. Each Draw overload
 * truncates CurrentFrame to choose a frame and draws that frame's elements relative to Trans, the
 * camera and the motion rectangle.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using RenroZo.Animation;
using RenroZo.Camera;
using Microsoft.Xna.Framework;

namespace RenroZo.Display
{
	public class BitmapAnimationObj : BitmapObj
	{		
		
		/// <summary>
		/// Fractional frame position; the Draw overloads truncate it to index CurrentMotion.Frames.
		/// </summary>
		public float CurrentFrame;

		/// <summary>
		/// カレントアニメーション
		/// </summary>
		public Motion CurrentMotion;

		/// <summary>
		/// モーションリスト
		/// </summary>
		public MotionList MotionList;
		/// <summary>
		/// カレントアニメーションID
		/// </summary>
		public AnimationID.ID CurrentAnimation;

		/// <summary>
		/// フレームの加速
		/// </summary>
		public float FrameFactor = 0.32f;

		/// <summary>
		/// When set, each motion change starts at a random frame below the motion's frame count
		/// instead of 0.
		/// </summary>
		private bool _IsRandomStart = false;

		/// <summary>
		/// アニメーションクラス
		/// </summary>
		/// <param name="queue">キュー</param>
		public BitmapAnimationObj ( Queue<BitmapObj> queue ) : base ( queue )
		{

		}

		/// <summary>
		/// 初期化
		/// </summary>
		public void Init ( MotionList motion_list, float x, float y, float z, int z_index, float camera_weight, bool is_random_start )
		{
			base.Init ( motion_list.Rect );

			MotionList = motion_list;

			Trans.X = x;
			Trans.Y = y;
			Trans.Z = z;

			ZIndex = z_index;
			CameraWeight = camera_weight;

			_IsRandomStart = is_random_start;

			// Reset to None first, so the SetAnimation call below is not skipped when the previous
			// motion was already Idle_Left, and the new list's motion gets loaded.
			CurrentAnimation = AnimationID.ID.None;
			SetAnimation ( AnimationID.ID.Idle_Left );
		}

		public void SetMotionList ( MotionList motion_list )
		{
			MotionList = motion_list;

			CurrentAnimation = AnimationID.ID.None;
			SetAnimation ( AnimationID.ID.Idle_Left );
		}

		/// <summary>
		/// 初期化
		/// </summary>
		public void Init ( MotionList motion_list, int z_index, float camera_weight, bool is_random_start )
		{
			base.Init ( motion_list.Rect );

			MotionList = motion_list;

			ZIndex = z_index;
			CameraWeight = camera_weight;

			_IsRandomStart = is_random_start;

			CurrentAnimation = AnimationID.ID.None;
			SetAnimation ( AnimationID.ID.Idle_Left );
		}

		/// <summary>
		/// アニメーション設定
		/// </summary>
		/// <param name="animationID"></param>
		public void SetAnimation ( AnimationID.ID animationID )
		{
			// Re-selecting the current motion does nothing, so calling this on every update keeps
			// the animation running instead of restarting it.
			if ( CurrentAnimation == animationID ) {
				return;
			} else {
				CurrentAnimation = animationID;
				CurrentMotion = MotionList.Motions[( int ) animationID];

				if ( _IsRandomStart ) {
					CurrentFrame = Core.RenroZoMain.Random.Next ( 0, CurrentMotion.FrameCount );
				} else {
					CurrentFrame = 0;
				}
			}
		}

		/// <summary>
		/// 更新
		/// </summary>
		/// <param name="gameTime"></param>
		public override void Update ( GameTime gameTime )
		{
			base.Update ( gameTime );
			// At the default 0.32 and a time scale of 1, the frame index advances about once every
			// three updates.
			CurrentFrame += FrameFactor * Animation.TimeManager.Scale;

			// Wraps once past the end of the last frame so the (int) index used in Draw stays
			// inside Frames.
			if ( CurrentFrame >= CurrentMotion.FrameCount ) {
				CurrentFrame = 0;
			}
		}

		/// <summary>
		/// 描写
		/// </summary>
		/// <param name="g"></param>
		/// <param name="camera"></param>
		/// <param name="color"></param>
		public void Draw ( Graphics g, Camera2D camera, Color color )
		{
			Frame frame = CurrentMotion.Frames[( int ) CurrentFrame];

			for ( int i = 0 ; i < frame.ElementCount ; ++i ) {
				AnimationItem element = frame.Elements[i];

				if ( element.Image.Texture != null ) {
					// Subtracting half the motion width and the full height makes Trans the bottom
					// centre of the motion rectangle. Z is added to screen y, and CameraWeight
					// scales how far the camera shifts the object. Example: Trans.X 300, element.X
					// 10, camera 100, weight 0.5, width 64 gives 300 + 10 − 50 − 32 = 228.
					g.DrawImage ( element.Image.Texture,
																Trans.X + element.X - camera.Trans.X * CameraWeight - MotionList.Rect.Width / 2,
																Trans.Y + Trans.Z + element.Y - camera.Trans.Y * CameraWeight - MotionList.Rect.Height,
																element.Rad,
																color );
				}
			}
		}
		/// <summary>
		/// 描写
		/// </summary>
		/// <param name="g"></param>
		/// <param name="camera"></param>
		public override void Draw ( Graphics g, Camera2D camera )
		{
			DrawBegin ( g );

			Frame frame = CurrentMotion.Frames[( int ) CurrentFrame];

			for ( int i = 0 ; i < frame.ElementCount ; ++i ) {
				AnimationItem element = frame.Elements[i];

				if ( element.Image.Texture != null ) {
					// Same placement as the colour overload, truncated to whole pixels, using each
					// element's own alpha, rotation, scale and flip.
					g.SpriteBatch.Draw ( element.Image.Texture,
																new Vector2 ( ( int ) ( Trans.X + element.X - camera.Trans.X * CameraWeight - MotionList.Rect.Width / 2 ),
																( int ) ( Trans.Y + Trans.Z + element.Y - camera.Trans.Y * CameraWeight - MotionList.Rect.Height ) ),
																element.Image.Rect,
																new Color ( 1.0f, 1.0f, 1.0f, element.Alpha ),
																element.Rad,
																new Vector2(),
																element.Scale,
																element.Flip,
																0 );
				}
			}

			DrawEnd ( g );
		}

		/// <summary>
		/// 描写
		/// </summary>
		/// <param name="g"></param>
		/// <param name="camera"></param>
		/// <param name="rad"></param>
		/// <param name="alpha"></param>
		/// <param name="scale"></param>
		public override void Draw ( Graphics g, Camera2D camera, float rad, float alpha, Vector2 scale )
		{
			Color color = new Color ( 1.0f, 1.0f, 1.0f, alpha );

			DrawBegin ( g );

			Frame frame = CurrentMotion.Frames[( int ) CurrentFrame];

			for ( int i = 0 ; i < frame.ElementCount ; ++i ) {
				AnimationItem element = frame.Elements[i];
					
				if ( element.Image.Texture != null ) {
					// Element offsets and the anchor are multiplied by scale, rad is added to each
					// element's rotation, and the origin is the motion rectangle's centre;
					// positions are not truncated here.
					g.SpriteBatch.Draw ( element.Image.Texture,
																	new Vector2 ( Trans.X + element.X * scale.X - camera.Trans.X * CameraWeight - MotionList.Rect.Width * scale.X / 2, 
																	Trans.Y + Trans.Z + element.Y * scale.Y - camera.Trans.Y * CameraWeight - MotionList.Rect.Height * scale.Y ),
																	element.Image.Rect,
																	color,
																	element.Rad + rad,
																	new Vector2 ( MotionList.Rect.Width / 2, MotionList.Rect.Height / 2 ),
																	element.Scale * scale,
																	element.Flip,
																	0 );
				}
			}

			DrawEnd ( g );
		}
	}
}
