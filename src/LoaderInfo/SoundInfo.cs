/*
 * Holds a list of sound item entries, assigned after construction.
 */
namespace RenroZo.LoaderInfo
{
    public class SoundInfo
    {
        public SoundItemInfo[] SoundItemInfoList;

        public SoundInfo()
        {
        }
    }
}
