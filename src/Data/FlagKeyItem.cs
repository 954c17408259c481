/*
 * One slot of FlagKey: a key that is null while the slot is free, and its flag.
 */
#region Using declarations
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using RenroZo;
#endregion

namespace RenroZo.Data
{
    public class FlagKeyItem
    {
        public string Key;
        public bool Flag;
    }
}
