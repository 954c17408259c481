/*
 * Plain record of one character's loaded settings: asset keys, base stats, AI behaviour weights,
 * per-level-up increases, drop items and damage-substitution values; it holds no logic.
 */
using System.Collections.Generic;

namespace RenroZo.LoaderInfo
{
	public class ChrInfo
	{
		public string MotionKey;
		public string SkillKey;
		public string WeaponKey;
		public string IconKey;
		public string NameImgKey;
		public string ChrID;
		public int HP;
		public int MP;
		public int GroupID;
		public float Speed;
		public float Jump;
		public int Size;
		public int Atk;
		public int Defense;
		public int Exp;
		public int Level;
		public bool IsDedBomb;
		public float DamageSubstitution;
		public string SubstitutionAfter;

		// AI重み
		public float AI_Follow;
		public float AI_Leave;
		public float AI_Escape;
		public float AI_Wait;
		public float AI_Jump;
		public float AI_Special1;
		public float AI_Special2;
		public float AI_Special3;
		public float AI_Special4;
		public float AI_Substitution;
		public float AI_Charge;
		public string[] AI_ChargeSkills;
		public int AI_ChargeWaitFrame;

		// レベルアップ時
		public int LevelUp_HP;
		public int LevelUp_MP;
		public float LevelUp_Speed;
		public int LevelUp_Atk;
		public int LevelUp_Defense;
		public float LevelUp_Jump;
		public int LevelUp_NextExp;
		public Dictionary<int, string> LevelUp_Skill;

		public ChrDropItemInfo[] DropItemList;
		/// <summary>
		/// The only field given an initial value; every other field stays zero, false or null
		/// unless the loader sets it.
		/// </summary>
		public bool IsDamageWait = true;

	}
}
