/*
 * Shows a pickup that adds fixed HP, MP, experience and attack to the character using it. HP and
 * MP are capped at their maximums, and an effect is spawned where the item lies.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework.Graphics;
using RenroZo.RSEffect;

namespace RenroZo.Display.Item
{
    public class DropItem : DisplayItem
    {
        private int _HP;
        private int _MP;
        private int _Exp;
        private int _Atk;

        private EffectInstanceParameter _Effect;


        public DropItem(Queue<BitmapObj> queue) : base(queue) { }

        public void Init(Texture2D Image, Microsoft.Xna.Framework.Rectangle rect, int hp, int mp, int exp, int atk,
            EffectInstanceParameter effect, string soundkey_use, string soundkey_land_after)
        {
            base.Init(Image, rect, soundkey_use, soundkey_land_after);
            _HP = hp;
            _MP = mp;
            _Exp = exp;
            _Atk = atk;
            _Effect = effect;
        }


        public override void UseItem(BitmapCharacter chr)
        {
            base.UseItem(chr);
            chr.ChrParam.HP += _HP;
            chr.ChrParam.MP += _MP;
            chr.AddExp(_Exp, true);
            chr.ChrParam.Atk += _Atk;

            // The cap is applied after adding. For example, HP 90 of a maximum of 100 plus 30 ends
            // at 100.
            if (chr.ChrParam.HP > chr.ChrParam.HP_MAX)
            {
                chr.ChrParam.HP = chr.ChrParam.HP_MAX;
            }
            if (chr.ChrParam.MP > chr.ChrParam.MP_MAX)
            {
                chr.ChrParam.MP = chr.ChrParam.MP_MAX;
            }

            // The effect uses the item's own Trans, not the character's. A null effect returned by
            // DB is not added.
            BitmapEffect be = BitmapScreen.DB.GetBitmapEffect(_Effect, Trans.X, Trans.Y, Trans.Z);
            if (be != null)
            {
                BitmapScreen.Add(be);
            }

            return;
        }
    }

}
