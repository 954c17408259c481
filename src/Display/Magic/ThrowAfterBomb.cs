/*
 * Plain data for one explosion after a throw: damage, hit rectangle, knockback vector and
 * per-target re-hit wait frames, with no logic.
 */
using Microsoft.Xna.Framework;

namespace RenroZo.Display.Magic
{
    /// <summary>
    /// 投げた後の爆発オブジェクト
    /// </summary>
    public class ThrowAfterBomb
    {
        public int Damage;                          // ダメージ
        public Rectangle Rect = Rectangle.Empty;    // 当たり矩形
        public Vector2 BlowForce = Vector2.Zero;    // ノックバック値
        public int TargetWaitFrame;                 // そのターゲットの再当たり判定フレーム数
    }
}
