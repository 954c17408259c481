/*
 * Base for effect images drawn as BitmapObj; the constructor and Init only pass through to
 * BitmapObj and add no behavior.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace RenroZo.RSEffect
{
    // エフェクトに使用する画像の基底クラス
    public class EffectDisplayItem : Display.BitmapObj
    {
        public EffectDisplayItem(Queue<Display.BitmapObj> queue) : base(queue)
        {

        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="rect"></param>
        public override void Init(Rectangle rect)
        {
            base.Init(rect);
        }
    }
}
