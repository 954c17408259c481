/*
 * Plain data for one loaded scene; it has no behaviour, only public fields that scene setup code
 * fills and reads.
 */
#region Using declarations
using System;
using Microsoft.Xna.Framework;
#endregion

namespace RenroZo.LoaderInfo
{
    public class SceneInfo
    {
        public enum Type
        { 
            Image, 
            Animation 
        }

        public string SceneID;
        public string[] ImageResourceKeyList;
        public Rectangle FloorSize;
        public SceneItemInfo[] SceneItemInfos;
        public Vector2 StartPos;
        public string[] Events;
        public SceneEventAreaInfo[] EventAreas;

        public int[] SceneItemsListCount;
        public int[] CharactersListCount;
        public int[] TrapsListCount;
        public int[] EventAreasListCount;

        public int XIndexMax;

        /// <summary>
        /// Like every reference field here, these stay null unless the loader assigns them.
        /// </summary>
        public string EventFileKey;     //追加
        public string EnterEvent;       //追加
    }
}
