/*
 * Turns a loaded MotionListInfo into animation data ready to draw. Init first rebuilds the image
 * table: each image key becomes an ImageItem in Images, in the same order, with its texture taken
 * from DataManager.ImagesResource, and each ImageID is mapped to that position in ImageKeys. It
 * then rebuilds Motions, keyed by the index AnimationID gives for each motion name, where each
 * frame holds AnimationItems bound to an entry of Images and given placement values copied from
 * the info. Init can be called again to replace the contents, but not after Dispose.
 */
#region Using declarations
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using RenroZo.Data;
using RenroZo.LoaderInfo;
#endregion

namespace RenroZo.Animation
{
    public class MotionList : IDisposable
    {
        public Rectangle Rect;
        public Dictionary<int, Motion> Motions;
        public List<ImageItem> Images;
        public ImageKey ImageKeys;

        #region コンストラクタ
        public MotionList()
        {
            Rect = new Rectangle();
            Motions = new Dictionary<int, Motion>();
            ImageKeys = new ImageKey(12);
            Images = new List<ImageItem>();
        }
        #endregion

        public void Dispose()
        {
            // After Dispose, Motions and Images are null, so a later Init would fail at the first
            // Clear call.
            Motions = null;
            Images = null;
        }

        public void Init(MotionListInfo motionListInfo)
        {
            Rect = motionListInfo.Rect;

            // Both tables are emptied together so that a position in Images and the value stored
            // for it in ImageKeys stay in step.
            ImageKeys.Clear();
            Images.Clear();
            for (int count = 0; count < motionListInfo.ImageKey.Length; count++)
            {
                //登録情報取得
                Texture2D image = null;
                // An empty key still adds an ImageItem, with a null texture, so later positions
                // are not shifted; ImageID needs at least as many entries as ImageKey.
                if (motionListInfo.ImageKey[count] != "")
                {
                    image = DataManager.ImagesResource[motionListInfo.ImageKey[count]];
                }

                //画像登録
                ImageItem imageItem = new ImageItem();
                imageItem.Init(image, count);
                Images.Add(imageItem);
                //キーリスト登録
                ImageKeys.Add(motionListInfo.ImageID[count], count);
            }

            Motions.Clear();
            foreach(KeyValuePair<string, MotionInfo> pair_item in motionListInfo.Motions)
            {
                //登録情報取得
                int index = AnimationID.GetIndex(pair_item.Key);

                //登録
                Motion motion = new Motion();
                // Dictionary.Add throws if two motion names give the same index.
                Motions.Add(index, motion);

                //フレーム登録
                motion.FrameCount = pair_item.Value.Frames.Length;
                for (int frame = 0; frame < pair_item.Value.Frames.Length; frame++)
                {
                    Frame frameItem = new Frame();
                    motion.Frames.Add(frameItem);
                    frameItem.ElementCount = pair_item.Value.Frames[frame].Elements.Length;
                    //要素登録
                    for (int element = 0; element < pair_item.Value.Frames[frame].Elements.Length; element++)
                    {
                        AnimInfo elementItem = pair_item.Value.Frames[frame].Elements[element];

                        AnimationItem animationItem = new AnimationItem();
                        frameItem.Elements.Add(animationItem);

                        // The element's ImageID is used as a position in Images, that is, in the
                        // info's ImageKey array, so it must lie between 0 and that array's length
                        // minus 1.
                        animationItem.Init(Images[elementItem.ImageID]);
                        animationItem.X = elementItem.X;
                        animationItem.Y = elementItem.Y;
                        animationItem.Scale = new Vector2(elementItem.ScaleX, elementItem.ScaleY);
                        animationItem.Rad = elementItem.Rad;
                        // The stored number is cast straight to SpriteEffects: 0 means none, 1
                        // flips horizontally and 2 flips vertically.
                        animationItem.Flip = (SpriteEffects)elementItem.Filp;
                        animationItem.Alpha = elementItem.Alpha;

                        //情報登録
                        frameItem.Elements[element] = animationItem;
                    }
                }
            }
        }
    }
}
