using System.Collections.Generic;
using RenroZo.LoaderInfo;

namespace RenroZo.Character
{
    /// <summary>
    /// 成長時の上昇力
    /// </summary>
    public class LevelUpParam
    {
        /// <summary>
        /// HP成長力
        /// </summary>
        public int HP_MAX;
        /// <summary>
        /// MP成長力
        /// </summary>
        public int MP_MAX;
        /// <summary>
        /// 移動速度成長力
        /// </summary>
        public float Speed;
        /// <summary>
        /// 攻撃力成長力
        /// </summary>
        public int Atk;
        /// <summary>
        /// 防御力成長力
        /// </summary>
        public int Defense;
        /// <summary>
        /// ジャンパー成長力
        /// </summary>
        public float Jump;
        /// <summary>
        /// 習得スキル
        /// </summary>
        public Dictionary<int, string> Skill;

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="chrInfo"></param>
        public void Init(ChrInfo chrInfo)
        {
            // Copies the per-level growth amounts once from the loaded hero data, so Add can be
            // applied repeatedly without re-reading content.
            this.HP_MAX = chrInfo.LevelUp_HP;
            this.MP_MAX = chrInfo.LevelUp_MP;
            this.Speed = chrInfo.LevelUp_Speed;
            this.Atk = chrInfo.LevelUp_Atk;
            this.Defense = chrInfo.LevelUp_Defense;
            this.Jump = chrInfo.LevelUp_Jump;
            // The skill table is shared by reference with chrInfo, not copied.
            this.Skill = chrInfo.LevelUp_Skill;
        }

        /// <summary>
        /// 成長
        /// </summary>
        /// <param name="chrParam"></param>
        public void Add(ChrParam chrParam)
        {
            // Each call adds one level's worth of growth; calling it twice grants two levels.
            // Skill is never touched here.
            chrParam.HP_MAX += this.HP_MAX;
            chrParam.MP_MAX += this.MP_MAX;
            chrParam.Speed += this.Speed;
            chrParam.Atk += this.Atk;
            chrParam.Defense += this.Defense;
            chrParam.Jump += this.Jump;
        }
    }
}
