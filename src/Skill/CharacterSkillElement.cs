/*
 * Holds one attack type of a weapon skill: whether it is active, its hit box, and a combo of
 * preallocated SkillElement steps. Only the first ComboCount steps are in use. SkillList calls
 * Init and then fills the steps in order.
 */
using Microsoft.Xna.Framework;

namespace RenroZo.Skill
{
    /// <summary>
    /// 武器差異スキルの個別要素クラス
    /// </summary>
    public class CharacterSkillElement
    {
        /// <summary>
        /// 有効か否か
        /// </summary>
        public bool IsActive;

        /// <summary>
        /// コンボ斬り数
        /// </summary>
        public int ComboCount;

        /// <summary>
        /// 斬りスキル集合体
        /// </summary>
        public SkillElement[] Combo;

        /// <summary>
        /// 攻撃判定
        /// </summary>
        public Microsoft.Xna.Framework.Rectangle AtkRange;

        public CharacterSkillElement()
        {
            // Ten steps are created up front and reused; ComboCount, not the array length, tells
            // how many are real.
            Combo = new SkillElement[10];
            for (int i = 0; i < this.Combo.Length; i++)
            {
                this.Combo[i] = new SkillElement();
            }
        }

        /// <summary>
        /// 生成
        /// </summary>
        public void Init(Rectangle atk_range)
        {
            IsActive = true;
            AtkRange = atk_range;
        }
    }
}
