/*
 * The base for objects drawn by a BitmapScreen. It holds a Transform for position and bounds, a
 * ZIndex, a camera weight for parallax, and a value effect that Update advances while it is active
 * and DrawBegin starts. Subclasses wrap their SpriteBatch calls in DrawBegin and DrawEnd. Virtual
 * hooks cover being given a screen, added to one and removed from one.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using RenroZo.RSEffect;
using RenroZo.Camera;
using RenroZo.Menu.Screen;

namespace RenroZo.Display
{
    /* ビットマップオブジェクトの基底クラス */
    public class BitmapObj : IDisposable
    {
        public Transform Trans;
        public int ZIndex;
        /// <summary>
        /// For example, a weight of 0.5 moves the object half as far as the camera.
        /// </summary>
        public float CameraWeight = 1.0f;   //カメラ位置による移動に対する重み
        //エフェクト
        protected SimpleValueEffect _CurrentEffect;
        public Menu.Screen.BitmapScreen BitmapScreen;
        public Queue<BitmapObj> Queue;
        public bool IsActive;

        //--------------------------------
        public BitmapObj(Queue<BitmapObj> queue)
        {
            Trans = new Transform();
            Queue = queue;
            _CurrentEffect = new SimpleValueEffect();
        }

        public virtual void Init(OffsetRect offset)
        {
            Trans.SetOffestRect(offset);
        }
        public virtual void Init(Rectangle rect)
        {
            // Anchors X at the horizontal center and Y at the bottom edge.
            Trans.SetOffestRect(new OffsetRect(rect.Width / -2,
                                                    rect.Height * -1,
                                                    rect.Width,
                                                    rect.Height));
        }

        //アップデート
        public virtual void Update(GameTime gameTime)
        {
            if (_CurrentEffect.IsActive)
            {
                _CurrentEffect.Update(gameTime);
            }
        }
        public void DrawBegin(Graphics g)
        {
            // Each DrawBegin needs a matching DrawEnd, because SpriteBatch cannot Begin twice in a
            // row.
            g.SpriteBatch.Begin(SpriteSortMode.Immediate, BlendState.NonPremultiplied);
            if (_CurrentEffect.IsActive)
            {
                _CurrentEffect.Begin();
            }
        }
        public void DrawEnd(Graphics g)
        {
            g.SpriteBatch.End();
        }
        public virtual void Draw(Graphics g,Camera2D camera) { }
        public virtual void Draw(Graphics g, Camera2D camera,float rad,float alpha,Vector2 scale) { }
        public virtual bool InCamera(Camera2D camera)
        {
            // Only the camera's position is scaled by CameraWeight, not its size. For example,
            // weight 0.5 with camera X 2000 tests from X 1000, and weight 0 tests a camera-sized
            // rectangle at the origin.
            Rectangle cr = new Rectangle((int)(camera.Trans.Rect.X * CameraWeight), 
                (int)(camera.Trans.Rect.Y * CameraWeight),
                camera.Trans.Rect.Width,
                camera.Trans.Rect.Height);
            return cr.Intersects(Trans.Rect);
        }

        //破棄
        public virtual void Dispose()
        {
            // Only the transform is released here, and subclasses extend this.
            Trans.Dispose();
        }
        public virtual void SetBitmapScreen(BitmapScreen screen)
        {
            this.BitmapScreen = screen;
        }
        public virtual void AddedBitmapScreen()
        {
            //スクリーンに追加された
        }
        public virtual void RemovedBitmapScreen()
        {
            //スクリーンから削除された
        }
    }
}
