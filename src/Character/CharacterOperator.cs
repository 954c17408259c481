/*
 * An object with no drawing that, once it runs, moves a target character by a fixed vector on
 * every Update. Init must come before the first Update, because Update uses TargetCharacter.
 */
using System.Collections.Generic;
using RenroZo.Camera;
using Microsoft.Xna.Framework;
using RenroZo.Display;
using RenroZo.LoaderInfo;

namespace RenroZo.Character
{
    /* キャラをスクリプトで操作するための架空キャラクターオブジェクトの基底クラス */
    class CharacterOperator : BitmapObj
    {
        public BitmapCharacter TargetCharacter;
        public Vector2 Vector;
        //--------------------------------
        public CharacterOperator(Queue<BitmapObj> queue)
            : base(queue)
        {
        }

        public void Init(BitmapCharacter target_chr, Vector2 vector)
        {
            // A fixed 50x50 box, centered on X with its bottom at Y, gives the object bounds.
            Init(new Rectangle(0, 0, 50, 50));
            TargetCharacter = target_chr;
            Vector = vector;
        }
        public override void Update(GameTime gameTime)
        {
            TargetCharacter.Move(Vector.X, Vector.Y);
        }
        public override void Draw(Graphics g, Camera2D camera)
        {
        }
    }
}
