/*
 * Orders screen objects for drawing: ZSort sorts by ZIndex, then by depth Trans.Z, then by
 * Trans.X, all ascending, and ZSortRev gives the exact reverse by swapping its operands.
 */
using System.Collections.Generic;
using RenroZo.Display;

namespace RenroZo.Display
{
    public class ZSort : IComparer<BitmapObj>
    {
        private const int ADD_ZINDEX = 1000;
        private const int ADD_TRANS_Z = 10;

        public int Compare(BitmapObj obj1, BitmapObj obj2)
        {
            if (obj1.ZIndex == obj2.ZIndex)
            {
                if (obj1.Trans.Z == obj2.Trans.Z)
                {
                    // Equal ZIndex and Z fall back to X, so objects on one row still get a fixed
                    // order.
                    return obj1.Trans.X.CompareTo(obj2.Trans.X);
                }
                else
                {
                    return obj1.Trans.Z.CompareTo(obj2.Trans.Z);
                }
            }
            else
            {
                // The sign of the difference orders the layers; ZIndex 2 against 5 gives -3,
                // placing obj1 first.
                return obj1.ZIndex - obj2.ZIndex;
            }
        }
    }

    public class ZSortRev : IComparer<BitmapObj>
    {
        public int Compare(BitmapObj obj1, BitmapObj obj2)
        {
            if (obj2.ZIndex == obj1.ZIndex)
            {
                if (obj2.Trans.Z == obj1.Trans.Z)
                {
                    return obj2.Trans.X.CompareTo(obj1.Trans.X);
                }
                else
                {
                    return obj2.Trans.Z.CompareTo(obj1.Trans.Z);
                }
            }
            else
            {
                return obj2.ZIndex - obj1.ZIndex;
            }
        }
    }
}
