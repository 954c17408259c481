/*
 * Holds an animation's frames in a list that starts empty, next to a frame count that is set
 * separately; Dispose releases nothing.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using RenroZo.Data;

namespace RenroZo.Animation
{
  public class Motion : System.IDisposable
  {
    public int FrameCount;
    public List<Frame> Frames;

    public Motion()
    {
      Frames = new List<Frame>();
    }

    #region IDisposable メンバ

    public void Dispose()
    {
    }

    #endregion
  }
}
