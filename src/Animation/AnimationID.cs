/*
 * Names each character animation as an enum value and turns lower-case string keys into those
 * values as ints. Keys are an action name plus "_l" or "_r", and GetIndex maps each key to the
 * matching Left or Right member. Count is the number of enum members. It is computed once by
 * reflection, so it includes None.
 */
namespace RenroZo.Animation
{
    /// <summary>
    /// アニメーションのID
    /// </summary>
    public class AnimationID
    {
        /// <summary>
        /// アニメーションID
        /// </summary>
        /// <remarks>
        /// 2DのRPGを作るのではないので、方向だけのアニメーションを扱ってみます
        /// 8方向以上のアニメーションも、使いまわせるようにしたいので
        /// Moveなんかはどうかなぁと
        /// </remarks>
        public enum ID
        {
            /// <summary>
            /// None is the default value of an ID field, and no key in GetIndex maps to it.
            /// </summary>
            None = 0,
            Idle_Left = 1,
            Idle_Right = 2,
            Walk_Left = 3,
            Walk_Right = 4,
            Run_Left = 5,
            Run_Right = 6,
            /// <summary>
            /// From here most pairs put Right before Left (Right 7, Left 8), while Idle, Walk, Run,
            /// Dmg, Ded and Jump put Left first. Because of this, an odd or even value does not
            /// tell the direction.
            /// </summary>
            Hand_Atk1_Right = 7,
            Hand_Atk1_Left = 8, 
            Hand_Atk2_Right = 9,
            Hand_Atk2_Left = 10,
            Hand_Atk3_Right = 11,
            Hand_Atk3_Left = 12,
            Dmg_Left = 13,
            Dmg_Right = 14,
            Ded_Left = 15,
            Ded_Right = 16,
            Jump_Left = 17,
            Jump_Right = 18,
            Katate_Atk1_Right = 19,
            Katate_Atk1_Left = 20, 
            Katate_Atk2_Right = 21,
            Katate_Atk2_Left = 22,
            Katate_Atk3_Right = 23,
            Katate_Atk3_Left = 24,
            Roll_Right = 25,
            Roll_Left = 26,
            Special1_Right = 27,
            Special1_Left = 28,
            Special2_Right = 29,
            Special2_Left = 30,
            Special3_Right = 31,
            Special3_Left = 32,            
            ShootUp_Right = 33,
            ShootUp_Left = 34,
            ShootUpDown_Right = 35,
            ShootUpDown_Left = 36,

            Charge_Right = 37,
            Charge_Left = 38,
        }

        /// <summary>
        /// The values run without gaps from 0 to 38, so Count is 39, one more than the highest
        /// value. An array of Count entries can therefore be indexed by any ID cast to int.
        /// </summary>
        public static int Count { get { return _Count; } }
        /// <summary>
        /// GetFields with Static and Public returns only the enum's named constants. A member added
        /// to ID is counted without touching this line.
        /// </summary>
        private static int _Count = typeof(ID).GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public).Length;

        /// <summary>
        /// アニメーションのキーからインデックスを取得する
        /// </summary>
        /// <param name="key">アニメーションのキー</param>
        /// <returns>インデックス</returns>
        public static int GetIndex(string key)
        {
            // Matching is exact and case-sensitive: "Idle_L" falls to default. Example:
            // "katate_atk2_l" returns 22. A new enum member needs its own case here, since Count
            // alone does not make it reachable by key.
            switch (key)
            {
                case "idle_l": return (int)ID.Idle_Left;
                case "idle_r": return (int)ID.Idle_Right;

                case "walk_l": return (int)ID.Walk_Left;
                case "walk_r": return (int)ID.Walk_Right;

                case "run_l": return (int)ID.Run_Left;
                case "run_r": return (int)ID.Run_Right;

                case "hand_atk1_l": return (int)ID.Hand_Atk1_Left;
                case "hand_atk1_r": return (int)ID.Hand_Atk1_Right;

                case "hand_atk2_l": return (int)ID.Hand_Atk2_Left;
                case "hand_atk2_r": return (int)ID.Hand_Atk2_Right;

                case "hand_atk3_l": return (int)ID.Hand_Atk3_Left;
                case "hand_atk3_r": return (int)ID.Hand_Atk3_Right;

                case "dmg_l": return (int)ID.Dmg_Left;
                case "dmg_r": return (int)ID.Dmg_Right;

                case "ded_l": return (int)ID.Ded_Left;
                case "ded_r": return (int)ID.Ded_Right;

                case "jump_l": return (int)ID.Jump_Left;
                case "jump_r": return (int)ID.Jump_Right;

                case "katate_atk1_r": return (int)ID.Katate_Atk1_Right;
                case "katate_atk1_l": return (int)ID.Katate_Atk1_Left;

                case "katate_atk2_r": return (int)ID.Katate_Atk2_Right;
                case "katate_atk2_l": return (int)ID.Katate_Atk2_Left;

                case "katate_atk3_r": return (int)ID.Katate_Atk3_Right;
                case "katate_atk3_l": return (int)ID.Katate_Atk3_Left;

                case "roll_r": return (int)ID.Roll_Right;
                case "roll_l": return (int)ID.Roll_Left;

                case "special1_r": return (int)ID.Special1_Right;
                case "special1_l": return (int)ID.Special1_Left;

                case "special2_r": return (int)ID.Special2_Right;
                case "special2_l": return (int)ID.Special2_Left;

                case "special3_r": return (int)ID.Special3_Right;
                case "special3_l": return (int)ID.Special3_Left;

                case "shoot_up_r": return (int)ID.ShootUp_Right;
                case "shoot_up_l": return (int)ID.ShootUp_Left;

                case "shoot_updown_r": return (int)ID.ShootUpDown_Right;
                case "shoot_updown_l": return (int)ID.ShootUpDown_Left;

                case "charge_r": return (int)ID.Charge_Right;
                case "charge_l": return (int)ID.Charge_Left;
                // Unknown keys, including null and "none", give -1 rather than 0. This keeps an
                // unmapped key distinct from ID.None.
                default: return -1;
            }
        }
    }
}
