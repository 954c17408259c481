/*
 * Holds a character's skills: fixed named slots for normal, jump and special attacks, plus a
 * string-keyed dictionary of usable skills. The slots stay null until assigned.
 */
using System.Collections.Generic;
namespace RenroZo.Skill
{
    /// <summary>
    /// キャラクタの技能
    /// </summary>
    public class CharacterSkill
    {

        /// <summary>通常攻撃</summary>
        public CharacterSkillElement Normal;
        /// <summary>ジャンプ攻撃</summary>
        public CharacterSkillElement Jump;
        /// <summary>特殊攻撃</summary>
        public CharacterSkillElement Special0;
        /// <summary>特殊攻撃1</summary>
        public CharacterSkillElement Special1;
        /// <summary>特殊攻撃2</summary>
        public CharacterSkillElement Special2;
        /// <summary>特殊攻撃3</summary>
        public CharacterSkillElement Special3;
        /// <summary>特殊攻撃4</summary>
        public CharacterSkillElement Special4;
        /// <summary>ジャンプ中の特殊攻撃2</summary>
        public CharacterSkillElement Special2_Jump;

        /// <summary>
        /// 使用可能なスキル
        /// </summary>
        public Dictionary<string, CharacterSkillElement> Skills;

        /// <summary>
        /// Only the dictionary is created here, empty, so entries can be added at once; the named
        /// slots are left null.
        /// </summary>
        public CharacterSkill()
        {
            this.Skills = new Dictionary<string, CharacterSkillElement>();
        }
    }
}
