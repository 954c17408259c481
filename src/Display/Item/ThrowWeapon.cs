/*
 * A thrown weapon that turns back into its pickup item. When the throw hits a character or lands,
 * it removes itself and re-adds the stored Weapon at its own position, with a new spin, an upward
 * push and IsActiveItem set. Init adds a shadow, no vertical offset and a repeating sound every
 * 150 ms on top of AtkThrowObj's setup.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using RenroZo.Character;
using RenroZo.Core;

namespace RenroZo.Display.Item
{
    public class ThrowWeapon : AtkThrowObj
    {
        private Weapon _Weapon;
        public ThrowWeapon(Queue<BitmapObj> queue)
            : base(queue)
        {
        }
        public void Init(Weapon weapon, BitmapCharacter actor,
                         Texture2D Image,
                         int atk_value,
                         Vector2 throw_force,
                         Vector2 blow_force,
                         int rot_speed,
                         int target_wait_frame,
                         string hit_after_sound_key,
                         string hit_after_effect_key)
        {
            // Passes offsetY 0, a shadow, and an idle sound interval of 150 ms.
            Init(actor, Image, atk_value, throw_force, blow_force, target_wait_frame, 0, true, hit_after_sound_key, hit_after_effect_key, 150, Data.StringDB.sound_effect_tm2_swing005);
            _Weapon = weapon;
            // false keeps the spin constant instead of following the direction of travel.
            SetRotSpeed(rot_speed, false);
        }

        /* 攻撃後の処理（上書き） */
        public override void _HitAfter()
        {
            //自身を消す
            BitmapScreen.Remove(this);
            //アイテムオブジェクトをアクティブに
            _Weapon.Trans.X = Trans.X;
            _Weapon.Trans.Y = Trans.Y;
            _Weapon.Trans.Z = Trans.Z;
            // RenroZoMain.Random.Next(30, 60) picks the spin speed, which SetRotSpeed converts to
            // radians per frame.
            _Weapon.SetRotSpeed(RenroZoMain.Random.Next(30, 60), false);
            _Weapon.Force.X = 0;
            // With X and Z at 0, a Force.Y of 10 sends the item straight up, and PhyObj's gravity
            // brings it back down.
            _Weapon.Force.Y = 10;
            _Weapon.Force.Z = 0;
            _Weapon.IsActiveItem = true;
            BitmapScreen.Add(_Weapon);
        }

        /// <summary>
        /// Landing does the same hand-over as a hit, so the weapon reappears whether or not it
        /// struck anything.
        /// </summary>
        protected override void _LandAfter()
        {
            //自身を消す
            BitmapScreen.Remove(this);
            //アイテムオブジェクトをアクティブに
            _Weapon.Trans.X = Trans.X;
            _Weapon.Trans.Y = Trans.Y;
            _Weapon.Trans.Z = Trans.Z;
            _Weapon.SetRotSpeed(RenroZoMain.Random.Next(30, 60), false);
            _Weapon.Force.X = 0;
            _Weapon.Force.Y = 10;
            _Weapon.Force.Z = 0;
            _Weapon.IsActiveItem = true;
            BitmapScreen.Add(_Weapon);
        }
    }
}
