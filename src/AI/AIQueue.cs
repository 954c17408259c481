/*
 * Picks an AI action for a character by weighted random draw. Init loads one weight per action
 * type from a ChrParam into the AIValue slots, then starts in Wait for 20 frames. Each Random call
 * scores every slot as a roll times its weight, sorts the slots highest first with
 * AIValueComparer, and takes the top slot's type together with the given frame count.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using Microsoft.Xna.Framework;

using RenroZo.Core;
using RenroZo.Character;
using RenroZo.Display;

namespace RenroZo.AI {
    public class AIQueue {

        public enum Types {
            Follow,
            Leave,
            Escape,
            Wait,
            Jump,
            Special1,
            Special2,
            Special3,
            Special4,
            Substitution,
            Charge,//突進
        }

        /// <summary>
        /// Counts the enum's members by reflection (11 here), so the slot array always has one
        /// entry per value in Types.
        /// </summary>
        public static int TypesCount = typeof(Types).GetFields(BindingFlags.Public | BindingFlags.Static).Length;
        public static AIValueComparer AIValueComparer = new AIValueComparer();

        public int Frame;
        public Types Type;
        public bool IsActive;

        AIValue[] _AI_Values;
        public bool IsFollow;

        public AIQueue() {
            _AI_Values = new AIValue[TypesCount];
            for (int i = 0; i < _AI_Values.Length; i++) {
                _AI_Values[i] = new AIValue();
            }
            Array.Sort(_AI_Values, AIValueComparer);
        }

        public void Init(ChrParam chr_param) {

            IsActive = false;

            // Slots are filled by position in enum order. Random reorders the array, so Init
            // rewrites every slot's type and weight instead of relying on the current order.
            _AI_Values[0].Init(Types.Follow, chr_param.AI_Follow);
            _AI_Values[1].Init(Types.Leave, chr_param.AI_Leave);
            _AI_Values[2].Init(Types.Escape, chr_param.AI_Escape);
            _AI_Values[3].Init(Types.Wait, chr_param.AI_Wait);
            _AI_Values[4].Init(Types.Jump, chr_param.AI_Jump);
            _AI_Values[5].Init(Types.Special1, chr_param.AI_Special1);
            _AI_Values[6].Init(Types.Special2, chr_param.AI_Special2);
            _AI_Values[7].Init(Types.Special3, chr_param.AI_Special3);
            _AI_Values[8].Init(Types.Special4, chr_param.AI_Special4);
            _AI_Values[9].Init(Types.Substitution, chr_param.AI_Substitution);
            _AI_Values[10].Init(Types.Charge, chr_param.AI_Charge);

            IsFollow = chr_param.AI_Follow > 0;

            // Right after the assignments above, slot 3 holds Wait, so this always starts in Wait.
            Type = _AI_Values[(int)Types.Wait].Type;
            Frame = 20; 
            IsActive = true;
        }

        public void Random(int frame) {
            for (int i = 0; i < _AI_Values.Length; i++) {
                _AI_Values[i].Random();
            }
            // Example: Follow with weight 0.5 and roll 80 scores 40, and Wait with weight 1 and
            // roll 30 scores 30, so Follow is chosen. A weight of 0 always scores 0.
            Array.Sort(_AI_Values, AIValueComparer);

            Type = _AI_Values[0].Type;
            Frame = frame;
            IsActive = true;
        }
    }

    public class AIValue {

        public float Value;
        public AIQueue.Types Type;
        float _AI_Value;

        public AIValue() {
        }

        public void Init(AIQueue.Types type, float ai_value) {
            this.Type = type;
            this._AI_Value = ai_value;
        }

        public void Random() {
            this.Value = RenroZoMain.Random.Next(1, 100) * _AI_Value;
        }
    }

    public class AIValueComparer : IComparer<AIValue> {
        public int Compare(AIValue x, AIValue y) {
            // The arguments are reversed so that larger values sort first.
            return y.Value.CompareTo(x.Value);
        }
    }
}
