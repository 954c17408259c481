/*
 * Holds one step of a skill, filled by Init from loader data. Most values are copied directly,
 * animation names become AnimationID values, and throw and effect keys are loaded through the
 * content manager into runtime parameter objects.
 */
using RenroZo.LoaderInfo;
using Microsoft.Xna.Framework;
using RenroZo.Animation;
using RenroZo.Display.Magic;
using RenroZo.Display;
using RenroZo.Data;

namespace RenroZo.Skill
{
	/// <summary>
	/// A struct, so Init must run on the stored instance itself; calling it on a copy leaves the
	/// original unchanged.
	/// </summary>
	public struct SkillElement
	{
		public int[] HitFrames;
		public int WaitTime;
		public Point?[] HitPoints;
		public float AtkFactor;
		public Vector2 BlowForce;
		public Vector3 Force;
		public AnimationID.ID AnimLeft;
		public AnimationID.ID AnimRight;
		public int ComboFrame;
		public string SoundKey;
		public int TargetWaitFrame;
		public ThrowParameter[] Throws;
		public RSEffect.EffectInstanceParameter Effect;
		public int UseHP;
		public int UseMP;
		public string HitAfterSoundKey;
		public string HitAfterEffectKey;
		public SkillStrikeInfo StrikeInfo;

		public void Init ( SkillElementInfo skillElementInfo )
		{
			// Arrays are assigned by reference, so HitFrames and HitPoints share their instances
			// with the info object.
			HitFrames = skillElementInfo.HitFrames;
			WaitTime = skillElementInfo.WaitTime;
			HitPoints = skillElementInfo.HitPoints;
			AtkFactor = skillElementInfo.AtkFactor;
			BlowForce = skillElementInfo.BlowForce;
			Force = skillElementInfo.Force;
			AnimLeft = ( AnimationID.ID ) AnimationID.GetIndex ( skillElementInfo.AnimLeft );
			AnimRight = ( AnimationID.ID ) AnimationID.GetIndex ( skillElementInfo.AnimRight );
			ComboFrame = skillElementInfo.ComboFrame;
			SoundKey = skillElementInfo.SoundKey;
			TargetWaitFrame = skillElementInfo.TargetWaitFrame;
			StrikeInfo = skillElementInfo.StrikeInfo;

			// With no throw list or effect key, Throws and Effect keep their previous values,
			// which are null on a fresh struct.
			if ( skillElementInfo.Throws != null ) {
				Throws = new ThrowParameter[skillElementInfo.Throws.Length];
				for ( int i = 0 ; i < skillElementInfo.Throws.Length ; ++i ) {
					Throws[i] = new ThrowParameter ( DataManager.ContentManager.Load<ThrowInfo> ( skillElementInfo.Throws[i] ) );
				}
			}

			if ( skillElementInfo.Effect != null ) {
				Effect = new RSEffect.EffectInstanceParameter ( DataManager.ContentManager.Load<EffectInfo> ( skillElementInfo.Effect ) );
			}

			UseHP = skillElementInfo.UseHP;
			UseMP = skillElementInfo.UseMP;

			HitAfterSoundKey = skillElementInfo.HitAfterSoundKey;
			HitAfterEffectKey = skillElementInfo.HitAfterEffectKey;
		}
	}
}
