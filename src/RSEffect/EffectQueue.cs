/*
 * Records one pending change to the displayed effects: the effect item and whether it is to be
 * added or removed.
 */
using System;
using RenroZo.Animation;
using RenroZo.Camera;
using Microsoft.Xna.Framework;
using RenroZo.Data;

namespace RenroZo.RSEffect
{
	class EffectQueue
	{
		public EffectDisplayItem Effect;
		public EffectQueueType Type;
		public enum EffectQueueType
		{
			Add, 
			Remove
		}

		public EffectQueue ( EffectDisplayItem eff, EffectQueueType type )
		{
			Effect = eff;
			Type = type;
		}
	}
}
