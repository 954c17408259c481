namespace RenroZo.Common
{
    /// <summary>
    /// Z-order layers of the title screen's pictures, back to front: UI0 is the rearmost hero,
    /// UI4 the logo and the menu. All stay under the title's CircleMask (100000).
    /// </summary>
    public static class MapObjLayer
    {
        public const int UI0 = 1000;
        public const int UI1 = 1001;
        public const int UI2 = 1002;
        public const int UI3 = 1003;
        public const int UI4 = 1004;
    }
}
