/*
 * Loaded data holding a drop item's key and its RandomValue.
 */
#region Using declarations
#endregion

namespace RenroZo.LoaderInfo
{
    public class ChrDropItemInfo
    {
        public string ItemKey;
        public float RandomValue;
    }
}
