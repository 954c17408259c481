/*
 * Holds pools of display objects in named queues, plus a queue of MotionList objects and a
 * SkillList dictionary keyed by string. The 22 BitmapObj queues are also gathered in _BitmapQueues
 * so that Clear, Set, BackUp and ResetData can walk them together. BackUp copies the current
 * contents of every queue into matching private lists. ResetData later empties the queues and
 * refills them from those lists, returning to the set of objects held at backup time. For that
 * reason BackUp has to run before ResetData, or there is nothing to restore.
 */
using System.Collections.Generic;

using RenroZo.Display;
using RenroZo.Skill;
using RenroZo.Animation;

namespace RenroZo.Data {
    public class QueueData {

        /// <summary>
        /// Set makes this true; nothing in this class sets it back to false.
        /// </summary>
        public bool IsInit;
        /// <summary>
        /// Lists only the BitmapObj queues. MotionList is handled separately in each method below.
        /// </summary>
        Queue<BitmapObj>[] _BitmapQueues;
        public Queue<BitmapObj> BitmapImageObj;
        public Queue<BitmapObj> BitmapAnimationObj;
        public Queue<BitmapObj> CircleMask;
        public Queue<BitmapObj> StringDisplay;
        public Queue<BitmapObj> AIChr;
        public Queue<BitmapObj> PlayerObj;
        public Queue<BitmapObj> ThrowMagic;
        public Queue<BitmapObj> ThrowWeapon;
        public Queue<BitmapObj> Weapon;
        public Queue<BitmapObj> Shadow;
        public Queue<BitmapObj> CharacterOperator;
        public Queue<BitmapObj> PlayersOperator;
        public Queue<BitmapObj> DropItem;
        public Queue<BitmapObj> BossHPBar;
        public Queue<BitmapObj> Trap;
        public Queue<BitmapObj> BitmapParticle;
        public Queue<BitmapObj> AnimationParticle;
        public Queue<BitmapObj> PEmitter;
        public Queue<BitmapObj> BitmapEffect;
        public Queue<BitmapObj> BitmapNumberObj;
        public Queue<MotionList> MotionList;
        public Dictionary<string, SkillList> SkillList;
        public Queue<BitmapObj> PartyStatus;
        public Queue<BitmapObj> StageBonus;

        /// <summary>
        /// Snapshot lists filled by BackUp, one for each public queue of the same name without the
        /// underscore. They hold the same objects as the queues did.
        /// </summary>
        List<BitmapObj> _BitmapImageObj;
        List<BitmapObj> _BitmapAnimationObj;
        List<BitmapObj> _CircleMask;
        List<BitmapObj> _StringDisplay;
        List<BitmapObj> _AIChr;
        List<BitmapObj> _PlayerObj;
        List<BitmapObj> _ThrowMagic;
        List<BitmapObj> _ThrowWeapon;
        List<BitmapObj> _Weapon;
        List<BitmapObj> _Shadow;
        List<BitmapObj> _CharacterOperator;
        List<BitmapObj> _PlayersOperator;
        List<BitmapObj> _DropItem;
        List<BitmapObj> _BossHPBar;
        List<BitmapObj> _Trap;
        List<BitmapObj> _BitmapParticle;
        List<BitmapObj> _AnimationParticle;
        List<BitmapObj> _PEmitter;
        List<BitmapObj> _BitmapEffect;
        List<BitmapObj> _BitmapNumberObj;
        List<MotionList> _MotionList;
        List<BitmapObj> _PartyStatus;
        List<BitmapObj> _StageBonus;


        /// <summary>
        /// Adding a pool means touching the public queue and its list field, their creation here,
        /// the _BitmapQueues array, ClearBackUp, BackUp and ResetData.
        /// </summary>
        public QueueData() {
            BitmapImageObj = new Queue<BitmapObj>();
            BitmapAnimationObj = new Queue<BitmapObj>();
            CircleMask = new Queue<BitmapObj>();
            StringDisplay = new Queue<BitmapObj>();
            AIChr = new Queue<BitmapObj>();
            PlayerObj = new Queue<BitmapObj>();
            ThrowMagic = new Queue<BitmapObj>();
            ThrowWeapon = new Queue<BitmapObj>();
            Weapon = new Queue<BitmapObj>();
            Shadow = new Queue<BitmapObj>();
            CharacterOperator = new Queue<BitmapObj>();
            PlayersOperator = new Queue<BitmapObj>();
            DropItem = new Queue<BitmapObj>();
            BossHPBar = new Queue<BitmapObj>();
            Trap = new Queue<BitmapObj>();
            BitmapParticle = new Queue<BitmapObj>();
            AnimationParticle = new Queue<BitmapObj>();
            PEmitter = new Queue<BitmapObj>();
            BitmapEffect = new Queue<BitmapObj>();
            BitmapNumberObj = new Queue<BitmapObj>();
            MotionList = new Queue<MotionList>();
            // SkillList is a lookup by key, not a pool; no method here clears, backs up or
            // restores it.
            SkillList = new Dictionary<string, SkillList>();
            PartyStatus = new Queue<BitmapObj>();
            StageBonus = new Queue<BitmapObj>();

            _BitmapImageObj = new List<BitmapObj>();
            _BitmapAnimationObj = new List<BitmapObj>();
            _CircleMask = new List<BitmapObj>();
            _StringDisplay = new List<BitmapObj>();
            _AIChr = new List<BitmapObj>();
            _PlayerObj = new List<BitmapObj>();
            _ThrowMagic = new List<BitmapObj>();
            _ThrowWeapon = new List<BitmapObj>();
            _Weapon = new List<BitmapObj>();
            _Shadow = new List<BitmapObj>();
            _CharacterOperator = new List<BitmapObj>();
            _PlayersOperator = new List<BitmapObj>();
            _DropItem = new List<BitmapObj>();
            _BossHPBar = new List<BitmapObj>();
            _Trap = new List<BitmapObj>();
            _BitmapParticle = new List<BitmapObj>();
            _AnimationParticle = new List<BitmapObj>();
            _PEmitter = new List<BitmapObj>();
            _BitmapEffect = new List<BitmapObj>();
            _BitmapNumberObj = new List<BitmapObj>();
            _MotionList = new List<MotionList>();
            _PartyStatus = new List<BitmapObj>();
            _StageBonus = new List<BitmapObj>();

            // This order is the order in which Set hands objects to the screen: image objects
            // first, stage bonus last, and each queue front to back.
            _BitmapQueues = new Queue<BitmapObj>[] {
                BitmapImageObj,
                BitmapAnimationObj,
                CircleMask,
                StringDisplay,
                AIChr,
                PlayerObj,
                ThrowMagic,
                ThrowWeapon,
                Weapon,
                Shadow,
                CharacterOperator,
                PlayersOperator,
                DropItem,
                BossHPBar,
                Trap,
                BitmapParticle,
                AnimationParticle,
                PEmitter,
                BitmapEffect,
                BitmapNumberObj,
                PartyStatus,
                StageBonus,
            };
        }

        /// <summary>
        /// Empties the live queues only; the backup lists and SkillList keep their contents.
        /// </summary>
        public void Clear() {
            foreach (var x in _BitmapQueues) {
                x.Clear();
            }
            MotionList.Clear();
        }

        /// <summary>
        /// Empties the snapshot only. BackUp calls it first, so a second backup replaces the first
        /// instead of adding to it.
        /// </summary>
        public void ClearBackUp() {
            _BitmapImageObj.Clear();
            _BitmapAnimationObj.Clear();
            _CircleMask.Clear();
            _StringDisplay.Clear();
            _AIChr.Clear();
            _PlayerObj.Clear();
            _ThrowMagic.Clear();
            _ThrowWeapon.Clear();
            _Weapon.Clear();
            _Shadow.Clear();
            _CharacterOperator.Clear();
            _PlayersOperator.Clear();
            _DropItem.Clear();
            _BossHPBar.Clear();
            _Trap.Clear();
            _BitmapParticle.Clear();
            _AnimationParticle.Clear();
            _PEmitter.Clear();
            _BitmapEffect.Clear();
            _BitmapNumberObj.Clear();
            _MotionList.Clear();
            _PartyStatus.Clear();
            _StageBonus.Clear();
        }

        /// <summary>
        /// Passes every pooled bitmap object to the screen in _BitmapQueues order; motion lists are
        /// not passed.
        /// </summary>
        public void Set(Menu.Screen.BitmapScreen screen) {
            foreach (var queue in _BitmapQueues) {
                foreach (var item in queue) {
                    screen.Set(item);
                }
            }
            IsInit = true;
        }

        public void BackUp() {

            // Without this, repeated backups would store each object more than once, and ResetData
            // would then enqueue duplicates.
            ClearBackUp();
            // Every pooled object is set inactive before copying, so the snapshot records objects
            // in their inactive state.
            foreach (var queue in _BitmapQueues) {
                foreach (var item in queue) {
                    item.IsActive = false;
                }
            }

            // Queue enumeration runs front to back, so each list keeps dequeue order and ResetData
            // rebuilds each queue in that same order.
            foreach (var x in BitmapImageObj) {
                _BitmapImageObj.Add(x);
            }
            foreach (var x in BitmapAnimationObj) {
                _BitmapAnimationObj.Add(x);
            }
            foreach (var x in CircleMask) {
                _CircleMask.Add(x);
            }
            foreach (var x in StringDisplay) {
                _StringDisplay.Add(x);
            }
            foreach (var x in AIChr) {
                _AIChr.Add(x);
            }
            foreach (var x in PlayerObj) {
                _PlayerObj.Add(x);
            }
            foreach (var x in ThrowMagic) {
                _ThrowMagic.Add(x);
            }
            foreach (var x in ThrowWeapon) {
                _ThrowWeapon.Add(x);
            }
            foreach (var x in Weapon) {
                _Weapon.Add(x);
            }
            foreach (var x in Shadow) {
                _Shadow.Add(x);
            }
            foreach (var x in CharacterOperator) {
                _CharacterOperator.Add(x);
            }
            foreach (var x in PlayersOperator) {
                _PlayersOperator.Add(x);
            }
            foreach (var x in DropItem) {
                _DropItem.Add(x);
            }
            foreach (var x in BossHPBar) {
                _BossHPBar.Add(x);
            }
            foreach (var x in Trap) {
                _Trap.Add(x);
            }
            foreach (var x in BitmapParticle) {
                _BitmapParticle.Add(x);
            }
            foreach (var x in AnimationParticle) {
                _AnimationParticle.Add(x);
            }
            foreach (var x in PEmitter) {
                _PEmitter.Add(x);
            }
            foreach (var x in BitmapEffect) {
                _BitmapEffect.Add(x);
            }
            foreach (var x in BitmapNumberObj) {
                _BitmapNumberObj.Add(x);
            }
            // MotionList entries are copied without any IsActive change, since they are not
            // BitmapObj.
            foreach (var x in MotionList) {
                _MotionList.Add(x);
            }
            foreach (var x in PartyStatus) {
                _PartyStatus.Add(x);
            }
            foreach (var x in StageBonus) {
                _StageBonus.Add(x);
            }
        }

        /// <summary>
        /// Example: if BackUp ran with 5 objects in Weapon and 2 were dequeued since, Weapon now
        /// holds 3. After this call it holds all 5 again, in their original order.
        /// </summary>
        public void ResetData() {

            // Only objects still sitting in the queues are deactivated here; objects dequeued
            // since the backup are not reached by this loop.
            foreach (var queue in _BitmapQueues) {
                foreach (var item in queue) {
                    item.IsActive = false;
                }
            }

            // Clear also empties MotionList, which is refilled from _MotionList below.
            Clear();

            // The backup lists are read, not consumed, so ResetData can run again and restore the
            // same set.
            foreach (var x in _BitmapImageObj) {
                BitmapImageObj.Enqueue(x);
            }
            foreach (var x in _BitmapAnimationObj) {
                BitmapAnimationObj.Enqueue(x);
            }
            foreach (var x in _CircleMask) {
                CircleMask.Enqueue(x);
            }
            foreach (var x in _StringDisplay) {
                StringDisplay.Enqueue(x);
            }
            foreach (var x in _AIChr) {
                AIChr.Enqueue(x);
            }
            foreach (var x in _PlayerObj) {
                PlayerObj.Enqueue(x);
            }
            foreach (var x in _ThrowMagic) {
                ThrowMagic.Enqueue(x);
            }
            foreach (var x in _ThrowWeapon) {
                ThrowWeapon.Enqueue(x);
            }
            foreach (var x in _Weapon) {
                Weapon.Enqueue(x);
            }
            foreach (var x in _Shadow) {
                Shadow.Enqueue(x);
            }
            foreach (var x in _CharacterOperator) {
                CharacterOperator.Enqueue(x);
            }
            foreach (var x in _PlayersOperator) {
                PlayersOperator.Enqueue(x);
            }
            foreach (var x in _DropItem) {
                DropItem.Enqueue(x);
            }
            foreach (var x in _BossHPBar) {
                BossHPBar.Enqueue(x);
            }
            foreach (var x in _Trap) {
                Trap.Enqueue(x);
            }
            foreach (var x in _BitmapParticle) {
                BitmapParticle.Enqueue(x);
            }
            foreach (var x in _AnimationParticle) {
                AnimationParticle.Enqueue(x);
            }
            foreach (var x in _PEmitter) {
                PEmitter.Enqueue(x);
            }
            foreach (var x in _BitmapEffect) {
                BitmapEffect.Enqueue(x);
            }
            foreach (var x in _BitmapNumberObj) {
                BitmapNumberObj.Enqueue(x);
            }
            foreach (var x in _MotionList) {
                MotionList.Enqueue(x);
            }
            foreach (var x in _PartyStatus) {
                PartyStatus.Enqueue(x);
            }
            foreach (var x in _StageBonus) {
                StageBonus.Enqueue(x);
            }
        }
    }
}
