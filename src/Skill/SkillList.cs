/*
 * Builds, for one character class, a table of attack definitions for each weapon kind from loaded
 * SkillInfo. Skills has one slot per SkillType, and Init maps each weapon key through GetIndex to
 * its slot. Each slot gets a CharacterSkill whose named attack fields and Skills dictionary point
 * at the same CharacterSkillElement. The combo steps of each element are filled in order from the
 * item's SkillElements.
 */
using RenroZo.LoaderInfo;

namespace RenroZo.Skill
{
    /// <summary>
    /// 一つのクラスが持つスキルの差異情報の集合体
    /// </summary>
    public class SkillList
    {
        /// <summary>
        /// 武器差異スキル情報
        /// </summary>
        public CharacterSkill[] Skills;

        public SkillList()
        {
            // The array is sized to the last SkillType value plus one, which gives two slots
            // indexed by GetIndex.
            Skills = new CharacterSkill[(int)SkillType.KatateBuki + 1];
        }

        /// <summary>
        /// 生成処理
        /// </summary>
        public void Init(SkillInfo skill_info)
        {
            foreach (string key in skill_info.SkillItems.Keys)
            {
                CharacterSkill cs = new CharacterSkill();
                Skills[GetIndex(key)] = cs;

                foreach (SkillItemInfo info in skill_info.SkillItems[key])
                {
                    CharacterSkillElement cse = null;

                    switch (info.AtkType)
                    {
                        case "normal": cse = cs.Normal = new CharacterSkillElement(); break;
                        case "jump": cse = cs.Jump = new CharacterSkillElement(); break;
                        case "special0": cse = cs.Special0 = new CharacterSkillElement(); break;
                        case "special1": cse = cs.Special1 = new CharacterSkillElement(); break;
                        case "special2": cse = cs.Special2 = new CharacterSkillElement(); break;
                        case "special2_jump": cse = cs.Special2_Jump = new CharacterSkillElement(); break;
                        case "special3": cse = cs.Special3 = new CharacterSkillElement(); break;
                        case "special4": cse = cs.Special4 = new CharacterSkillElement(); break;
                    }
                    // The same element can be reached both through its named field and through
                    // cs.Skills by AtkType.
                    cs.Skills.Add(info.AtkType, cse);

                    cse.Init(info.Range);

                    cse.ComboCount = info.SkillElements.Length;
                    for (var i = 0; i < info.SkillElements.Length; i++)
                    {
                        SkillElementInfo s_e_info = info.SkillElements[i];
                        cse.Combo[i].Init(s_e_info);
                    }
                }
                // Without its own special2_jump entry, the jumping variant reuses the Special2
                // element itself, both in the field and under the "special2_jump" key.
                if (cs.Special2 != null && cs.Special2_Jump == null)
                {
                    cs.Special2_Jump = cs.Special2;
                    cs.Skills["special2_jump"] = cs.Special2_Jump;
                }
            }
        }

        /// <summary>
        /// Maps a weapon key to its SkillType slot; any other key gives -1.
        /// </summary>
        public static int GetIndex(string key)
        {
            switch (key)
            {
                case "hand": return (int)SkillType.Hand;
                case "katate_buki": return (int)SkillType.KatateBuki;
            }

            return -1;
        }

        public enum SkillType
        {
            Hand = 0,
            KatateBuki,
        }
    }
}
