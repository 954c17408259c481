/*
 * Maps each weapon key, such as "hand", to its attack definitions.
 */
using System.Collections.Generic;

namespace RenroZo.LoaderInfo
{
    public class SkillInfo
    {
        public Dictionary<string, SkillItemInfo[]> SkillItems;
    }
}
