/*
 * Plain data for one sound: its path, whether it loops, and an instance count.
 */
using RenroZo.Sound;

namespace RenroZo.LoaderInfo
{
    public class SoundItemInfo
    {
        public string Path;
        public bool IsLoop;
        public int InstanceCount;
    }
}
