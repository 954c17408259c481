/*
 * Bundles a character's base info, skill list, weapon and drop items into one holder that the
 * constructor fills.
 */
using RenroZo.Skill;
using RenroZo.LoaderInfo;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using RenroZo.Display;

namespace RenroZo.Character
{
    //キャラクターの情報
    class CharacterInfo
    {
        public ChrInfo ChrInfo;
        public SkillList SkillList;
        public WeaponInfo WeaponInfo;
        /// <summary>
        /// Holds the caller's array itself, so later changes to that array show here.
        /// </summary>
        public ChrDropItemInfo[] DropItemList;
        //-------------
        public CharacterInfo(ChrInfo chrInfo, SkillList skillList, MotionListInfo motionListInfo
            , WeaponInfo weapon_info, ChrDropItemInfo[] drop_item_list)
        {
            ChrInfo = chrInfo;
            SkillList = skillList;
            WeaponInfo = weapon_info;
            DropItemList = drop_item_list;
        }
    }
}
