/*
 * Describes a rectangular scene area tied to an event name, with both fields filled in after
 * construction.
 */
using Microsoft.Xna.Framework;

namespace RenroZo.LoaderInfo
{
    public class SceneEventAreaInfo
    {
        public Rectangle Rect;
        public string EventName;

        public SceneEventAreaInfo()
        {
        }
    }
}
