/*
 * Base for screens built from bitmap objects. Objects are registered once with Set into a pool of
 * 2000 slots, then switched on and off with Add and Remove through their IsActive flag. Update
 * forwards to each active registered object. Draw gathers active objects that are inside the
 * camera into a 256-slot list, sorts it with ZSort and draws them in that order. The AddRange
 * overloads build objects from scene item info through the DataManager instance DB and activate
 * them.
 */
using System;
using Microsoft.Xna.Framework;
using RenroZo.Camera;
using RenroZo.Character;
using RenroZo.Data;
using RenroZo.Display;
using RenroZo.Event;
using RenroZo.LoaderInfo;

namespace RenroZo.Menu.Screen
{
    public class BitmapScreen : ScreenBase
    {
        // 描画順ソート

        protected ZSort _ZSort;

        public Camera2D Camera;

        // 登録オブジェクト

        protected BitmapObj[] _Objs;
        protected int _ObjsIndex;

        // 描画リスト

        protected BitmapObj[] _DrawList;

        public ChrController ChrController;
        public EventItemController EventItemController;
        public CameraController CameraController;

        private BitmapObj _EmptyBitmapObj;

        public DataManager DB;

        public BitmapScreen()
        {
            DB = new DataManager();

            _ZSort = new ZSort();
            _Objs = new BitmapObj[2000];
            _DrawList = new BitmapObj[256];

            // The first rectangle matches the viewport size; the second is 5000 by 1000.
            Camera = new Camera2D(new OffsetRect(0, 0, _Graphics.GraphicsDevice.Viewport.Width, _Graphics.GraphicsDevice.Viewport.Height), new Rectangle(0, 0, 5000, 1000));

            _EmptyBitmapObj = new BitmapObj(null);
            _EmptyBitmapObj.ZIndex = int.MaxValue;
        }

        public void Set(BitmapObj bobj)
        {
            // Update and Draw only look at the first _ObjsIndex entries; a Set object is not drawn
            // or updated until Add makes it active.
            _Objs[_ObjsIndex++] = bobj;
            bobj.SetBitmapScreen(this);
        }

        public void Add(BitmapObj bobj)
        {
            // Adding an object that is already active returns at once, so AddedBitmapScreen runs
            // only once per activation.
            if (bobj.IsActive)
            {
                return;
            }

            bobj.IsActive = true;
            bobj.AddedBitmapScreen();
        }

        public void AddRange(SceneItemInfo[] sceneItemInfos)
        {
            for (int i = 0; i < sceneItemInfos.Length; i++)
            {
                SceneItemInfo info = sceneItemInfos[i];

                // A null entry ends the whole loop, so the info array is read as null-terminated.
                if (info == null)
                {
                    return;
                }

                BitmapObj bitmap = null;

                // Only Trap items are built in this overload; their position, ZIndex and camera
                // weight are copied from the info.
                if (info.Type == SceneItemType.Trap)
                {
                    bitmap = DB.GetTrap(info.FileName);
                    bitmap.Trans.X = info.X;
                    bitmap.Trans.Y = info.Y;
                    bitmap.Trans.Z = info.Z;
                    bitmap.ZIndex = info.ZIndex;
                    bitmap.CameraWeight = info.CameraWeight;
                }

                Add(bitmap);
            }
        }

        public void AddRange(SceneItemInfo[] sceneItemInfos, BitmapObj[] bitmapObjs)
        {
            for (int i = 0; i < sceneItemInfos.Length; i++)
            {
                SceneItemInfo info = sceneItemInfos[i];

                if (info == null)
                {
                    return;
                }

                BitmapObj bitmap = null;

                // This overload handles Image and Motion items and stores each created object at
                // the same index of bitmapObjs, so RemoveRange can later take them off again.
                if (info.Type == SceneItemType.Image)
                {
                    bitmap = DB.GetBitmapImageObj(DataManager.ImagesResource[info.FileName], info.X, info.Y, info.Z, info.ZIndex, info.CameraWeight);
                }
                else if (info.Type == SceneItemType.Motion)
                {
                    bitmap = DB.GetBitmapAnimationObj(DB.GetMotion(info.FileName), info.X, info.Y, info.Z, info.ZIndex, info.CameraWeight, true);
                }

                Add(bitmap);
                bitmapObjs[i] = bitmap;
            }
        }

        public void Remove(BitmapObj bobj)
        {
            if (!bobj.IsActive)
            {
                return;
            }

            bobj.IsActive = false;
            bobj.RemovedBitmapScreen();
            // After deactivation the object is placed on its own Queue.
            bobj.Queue.Enqueue(bobj);
        }

        public void RemoveRange(BitmapObj[] bitmapObjs)
        {
            for (int i = 0; i < bitmapObjs.Length; i++)
            {
                BitmapObj bitmap = bitmapObjs[i];

                // Stops at the first null, matching the null-terminated layout that AddRange fills
                // in.
                if (bitmap == null)
                {
                    return;
                }

                if (bitmap.IsActive)
                {
                    Remove(bitmap);
                    // Clearing the slot means a second RemoveRange over the same array stops at
                    // this null.
                    bitmapObjs[i] = null;
                }
            }
        }

        public override void Update(GameTime gameTime)
        {
            for (int i = 0; i < _ObjsIndex; i++)
            {
                BitmapObj bitmap = _Objs[i];

                if (bitmap.IsActive)
                {
                    bitmap.Update(gameTime);
                }
            }
        }

        public override void Draw()
        {
            // Every slot is reset to the filler each frame so the sort never sees objects left
            // over from the previous frame.
            for (int i = 0; i < _DrawList.Length; i++)
            {
                _DrawList[i] = _EmptyBitmapObj;
            }

            int draw_count = 0;

            for (int i = 0; i < _ObjsIndex; i++)
            {
                BitmapObj bitmap = _Objs[i];

                // Only the first 256 visible objects in registration order are kept; any others
                // are skipped for this frame.
                if (bitmap.IsActive && bitmap.InCamera(Camera))
                {
                    _DrawList[draw_count++] = bitmap;

                    if (draw_count >= _DrawList.Length)
                    {
                        break;
                    }
                }
            }

            // The whole array is sorted, but only the first draw_count entries are drawn, which
            // relies on the filler's int.MaxValue ZIndex ordering it after real objects.
            Array.Sort<BitmapObj>(_DrawList, _ZSort);

            for (int i = 0; i < draw_count; i++)
            {
                _DrawList[i].Draw(_Graphics, Camera);
            }
        }

        public override void Dispose()
        {
            base.Dispose();
        }
    }
}
