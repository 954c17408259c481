/*
 * Loaded data pairing a resource path with a kind.
 */
#region Using declarations
using System;
#endregion

namespace RenroZo.LoaderInfo
{
    public class RegisterItemInfo
    {
        public enum Types
        {
            PEmitter,
            BitmapEffect,
            Weapon,
            Item,
            Motion,
        }

        /// <summary>
        /// Stored as an int; in declaration order, Types runs from PEmitter as 0 to Motion as 4.
        /// </summary>
        public int Type;
        public string Path;
    }
}
