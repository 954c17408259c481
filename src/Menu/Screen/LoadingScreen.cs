/*
 * A loading screen that asks DB.CreateInstance for one motion list, one animation object and one
 * circle mask. It then shows a single loading animation centered in the viewport's width with its
 * anchor at Y 720.
 */
using RenroZo.Display;
using RenroZo.Character;
using RenroZo.Camera;
using RenroZo.LoaderInfo;
using RenroZo.Data;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using RenroZo.Sound;

namespace RenroZo.Menu.Screen
{
    class LoadingScreen : BitmapScreen
    {
        public LoadingScreen()
        {
            //ビットマップオブジェクトの取得
            QueueInitParameter p = new QueueInitParameter();
            p.MotionList = 1;
            p.BitmapImageObj = 0;
            p.BitmapAnimationObj = 1;
            p.CircleMask = 1;
            DB.CreateInstance(this, p);

            BitmapAnimationObj anim_obj = DB.GetBitmapAnimationObj(DB.GetMotion("mot\\game\\loading"), 5000, 1);
            // X comes from the live viewport width, while Y is fixed.
            anim_obj.Trans.X = _Graphics.GraphicsDevice.Viewport.Width / 2;
            anim_obj.Trans.Y = 720;
            Add(anim_obj);
        }
    }
}
