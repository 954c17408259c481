/*
 * A pickable weapon item: Init stores its attack values, image keys and sounds, UseItem equips it
 * on a character after the base item handling, and each landing costs it durability. GetImage
 * returns the texture of its animation item.
 */
using System;
using System.Collections.Generic;
using RenroZo.Display;
using System.Collections;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using RenroZo.Skill;
using RenroZo.Core;

namespace RenroZo.Display.Item
{
    public class Weapon : DisplayItem
    {
        public SkillList.SkillType SkillType;
        
        public string[] ImageKeys;
        /// <summary>
        /// Durability, lowered by one on every landing.
        /// </summary>
        public int HP;
        
        public string[] AttachKeys;
        public int Damage;
        public Vector2 ThrowForce;
        public Vector2 BlowForce;
        public int TargetWaitFrame;
        public string HitAfterSoundKey;
        public string HitAfterEffectKey;
        public string ResourceKey;

        public Weapon(Queue<BitmapObj> queue)
            : base(queue)
        {
        }

        public void Init(SkillList.SkillType skill_type, Texture2D Image, int hp, int damage, Vector2 throw_force, Vector2 blow_force,
            string[] image_keys, string[] attach_keys, int target_wait_frame, Rectangle rect, string hit_after_sound_key, string hit_after_effect_key, string resource_key, 
            string soundkey_use, string soundkey_land_after)
        {
            base.Init(Image, rect, soundkey_use, soundkey_land_after);
            SkillType = skill_type;
            HP = hp;
            Damage = damage;
            ThrowForce = throw_force;
            BlowForce = blow_force;
            ImageKeys = image_keys;
            AttachKeys = attach_keys;
            TargetWaitFrame = target_wait_frame;
            HitAfterSoundKey = hit_after_sound_key;
            HitAfterEffectKey = hit_after_effect_key;
            ResourceKey = resource_key;
        }

        public override void UseItem(BitmapCharacter chr)
        {
            base.UseItem(chr);
            chr.SetWeapon(this);
        }

        public Texture2D GetImage()
        {
            return _AnimItem.Image.Texture;
        }

        protected override void _LandAfter()
        {
            base._LandAfter();
            // A landed weapon normally gets the long removal time; the branch below shortens it
            // when the weapon is spent.
            _RemoveTime = 10000;
            HP--;
            // Random.Next(0, 100) yields 0 to 99, so values 61 to 99 retire the weapon on 39 of
            // 100 landings even with HP left; HP 0 becomes -1 on landing and always retires it.
            if (HP < 0 || RenroZoMain.Random.Next(0, 100) > 60)
            {
                IsActiveItem = false;
                _RemoveTime = 1000;
            }
        }
    }
}
