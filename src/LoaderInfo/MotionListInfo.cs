/*
 * Data holder for a motion set. Only Rect is created here, so Motions and both arrays start out
 * null.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;

namespace RenroZo.LoaderInfo {
    public class MotionListInfo {
        public Rectangle Rect;
        public Dictionary<string, MotionInfo> Motions;
        public string[] ImageKey;
        public string[] ImageID;

        public MotionListInfo() {
            Rect = new Rectangle();
        }
    }
}
