/*
 * Holds one animation frame's elements; ElementCount says how many leading Elements entries the
 * drawing code reads, and Dispose does nothing.
 */
using System;
using System.Collections.Generic;
using RenroZo;

namespace RenroZo.Animation
{
    public class Frame : IDisposable
    {
        public int ElementCount;
        public List<AnimationItem> Elements;

        public Frame()
        {
            Elements = new List<AnimationItem>();
        }

        public void Dispose()
        {
        }
    }
}
