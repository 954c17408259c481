/*
 * Plain data holders with public fields and no behaviour: MapPoint describes one point with
 * neighbour names, scene and flags, and MapData groups a camera bound, images and string-keyed
 * points.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace RenroZo.Map
{
    public class MapPoint
    {
        public string ID;
        public Point Position;

        public string PointLeft;
        public string PointRight;
        public string PointTop;
        public string PointBottom;

        public string SceneName;
        public string[] Flags;
        public int FlagType;
    }


    public class MapData
    {
        public Rectangle CameraLimit;
        public MapImageInfo[] Images;
        public Dictionary<string, MapPoint> MapPoints;
    }
}
