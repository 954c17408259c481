/*
 * Tracks playback progress for a shader effect. Init starts a run of playtime milliseconds, and
 * Update advances CurrentTime by scaled elapsed time and exposes the progress as CurrentValue.
 * Begin applies the effect's first pass, so Effect must be set before Begin is called.
 */
using System;
using RenroZo.Data;
using Microsoft.Xna.Framework;
using RenroZo.Animation;
using Microsoft.Xna.Framework.Graphics;
using RenroZo.RSMath;

namespace RenroZo.RSEffect
{
	public class EffectItem : IDisposable
	{
		#region 変数
		public Effect Effect;
		public int PlayTime;

		public float CurrentTime;
		public float CurrentValue;

		public bool IsActive;

		#endregion

		#region コンストラクタ
		public EffectItem ()
		{

		}


		public void Init ( int playtime )
		{
			PlayTime = playtime;
			IsActive = true;
			CurrentTime = 0;
		}

		#endregion


		#region 更新

		public virtual void Update ( GameTime gameTime )
		{
			CurrentTime += gameTime.ElapsedGameTime.Milliseconds * TimeManager.Scale;

			CurrentValue = CurrentTime / PlayTime;

			// Example: PlayTime 500 after 250 ms gives 0.5; past 500 the value is pinned at 1 and
			// IsActive drops. A PlayTime of 0 or less never deactivates here.
			if ( PlayTime > 0 && CurrentTime > PlayTime ) {
				CurrentValue = 1;
				IsActive = false;
			}
		}

		#endregion

		public void Begin ()
		{
			Effect.CurrentTechnique.Passes[0].Apply ();
		}


		#region IDisposable メンバ

		public void Dispose ()
		{
		}

		#endregion

		internal void Reset ()
		{
			IsActive = false;
		}
	}
}
