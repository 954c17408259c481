/*
 * Holds one character's battle stats and AI action probabilities as public fields. The constructor
 * gives each new instance a random seed, and SetParam then copies every stat and AI value from a
 * ChrInfo, starting current HP and MP at their maximum. SetParam leaves UniqueId and RandomSeed
 * untouched, so those keep whatever was set before or after it.
 */
using System;
using RenroZo.LoaderInfo;

namespace RenroZo.Character {
    public class ChrParam {
        /// <summary>
        /// ランダムシード用の、加算カウンタ
        /// レスポンスが早いと、tickCountが加算されないため、
        /// このカウンタで対策しています。
        /// </summary>
        private static int RandomSeedCount = 0;

        public string ChrID;
        public string UniqueId;
        public int HP;
        public int HP_MAX;
        public int MP;
        public int MP_MAX;
        public int GroupID;      // 所属チームを区別するためのID
        public float Speed;      // キャラの移動速度
        public float Jump;       // キャラのジャンプ力
        public int Size;         // キャラのサイズ
        public int Atk;          // キャラの攻撃力
        public int Defense;      // キャラの防御力
        public int Exp;          // キャラの獲得経験値
        public int Level;        // キャラのレベル
        public bool IsDamageWait; // ダメージを受けた時に動けなくなるか            
        public bool IsDedBomb;   // キャラが倒された時爆発するかどうか
        public float DamageSubstitution;        // 攻撃を代わりに受ける確率
        public string SubstitutionAfter;        // 代わりに受けた後の処理

        #region AIパラメータ
        public int RandomSeed;      // ランダムの種
        public float AI_Follow;      // 敵の攻撃範囲内にいても、正面に立つ確率
        public float AI_Leave;       // 敵の攻撃範囲を外そうとする確率
        public float AI_Escape;      // 敵との距離が近い時に逃げる確率
        public float AI_Wait;        // 立ち尽くす確率
        public float AI_Jump;        // ジャンプ攻撃をする確率
        public float AI_Special1;    // スペシャル1を使う確率
        public float AI_Special2;    // スペシャル2を使う確率
        public float AI_Special3;    // スペシャル3を使う確率
        public float AI_Special4;    // スペシャル4を使う確率
        public float AI_Substitution;// スケープゴートを使う確率
        public float AI_Charge;      // チャージを使う確率
        public string[] AI_ChargeSkills;// チャージで使用するスキル
        public int AI_ChargeWaitFrame;  // チャージスキル停止のフレーム数
        #endregion

        /// <summary>
        /// The seed adds a shared static counter to the tick count, and the counter goes up on
        /// every construction. Instances created within the same tick therefore still differ: two
        /// made at tick 5000 with the counter at 0 get seeds 5000 and 5001.
        /// </summary>
        public ChrParam() {
            // 既に同じタイミングでパラメータクラスを生成し、
            // ランダムシードが重複していることがあるようなので修正
            RandomSeed = Environment.TickCount + RandomSeedCount++;
        }

        public void SetParam(ChrInfo chrInfo) {
            ChrID = chrInfo.ChrID;
            // The chained assignment sets current and maximum to the same loaded value, so calling
            // SetParam again on a damaged character refills it: with chrInfo.HP of 120, HP and
            // HP_MAX both become 120.
            HP_MAX = HP = chrInfo.HP;
            MP_MAX = MP = chrInfo.MP;
            GroupID = chrInfo.GroupID;
            Speed = chrInfo.Speed;
            Jump = chrInfo.Jump;
            Size = chrInfo.Size;
            Atk = chrInfo.Atk;
            Defense = chrInfo.Defense;
            Exp = chrInfo.Exp;
            Level = chrInfo.Level;
            IsDamageWait = chrInfo.IsDamageWait;
            IsDedBomb = chrInfo.IsDedBomb;
            DamageSubstitution = chrInfo.DamageSubstitution;
            SubstitutionAfter = chrInfo.SubstitutionAfter;

            // AIパラメータ
            AI_Follow = chrInfo.AI_Follow;
            AI_Leave = chrInfo.AI_Leave;
            AI_Escape = chrInfo.AI_Escape;
            AI_Wait = chrInfo.AI_Wait;
            AI_Jump = chrInfo.AI_Jump;
            AI_Special1 = chrInfo.AI_Special1;
            AI_Special2 = chrInfo.AI_Special2;
            AI_Special3 = chrInfo.AI_Special3;
            AI_Special4 = chrInfo.AI_Special4;
            AI_Substitution = chrInfo.AI_Substitution;
            AI_Charge = chrInfo.AI_Charge;                  // チャージする確率
            // The array reference is assigned, not copied, so this instance and chrInfo share one
            // array and changes to its elements show in both.
            AI_ChargeSkills = chrInfo.AI_ChargeSkills;      // チャージで使用するスキル
            AI_ChargeWaitFrame = chrInfo.AI_ChargeWaitFrame;// チャージスキル停止のフレーム数
        }
    }
}
