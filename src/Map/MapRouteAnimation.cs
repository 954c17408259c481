/*
 * Walks an actor in a straight line across the map, treating its Trans.X and Trans.Z as the map's
 * x and y. SetMovePoint records the start, the offset to the target and a duration, and starts the
 * run animation facing the direction of travel. Update then interpolates linearly each frame. On
 * arrival it switches to the matching idle animation and clears IsMove.
 */
using Microsoft.Xna.Framework;
using RenroZo.Display;

namespace RenroZo.Map
{
    public class MapRouteAnimation
    {
        private const float MOVE_TIME = 1f;

        public bool IsMove;
        private int _Timer;
        private int _Time;
        private Vector2 _StartPos;
        private Vector2 _EndPos;
        private BitmapAnimationObj _Actor;

        public MapRouteAnimation(BitmapAnimationObj actor)
        {
            _Actor = actor;
        }

        public void SetMovePoint(Point position)
        {
            _Timer = 0;
            _StartPos.X = _Actor.Trans.X;
            _StartPos.Y = _Actor.Trans.Z;
            _EndPos.X = (position.X - _StartPos.X);
            _EndPos.Y = (position.Y - _StartPos.Y);
            // The duration is the distance × MOVE_TIME in ms: moving from (0, 0) to (300, 400)
            // covers 500 units, so it takes 500 ms.
            _Time = (int)(Vector2.Distance(_StartPos, new Vector2(position.X, position.Y)) * MOVE_TIME);
            IsMove = true;

            // Only a negative x offset faces left, so purely vertical moves face right.
            if (_EndPos.X < 0)
            {
                _Actor.SetAnimation(RenroZo.Animation.AnimationID.ID.Run_Left);
            }
            else
            {
                _Actor.SetAnimation(RenroZo.Animation.AnimationID.ID.Run_Right);
            }
        }

        public void Update(GameTime gameTime)
        {
            if (!IsMove)
            {
                return;
            }

            _Timer += gameTime.ElapsedGameTime.Milliseconds;
            float ratio = (float)_Timer / (float)_Time;

            // Passing the end clamps ratio to 1, so the actor lands exactly on the target.
            if (_Timer > _Time)
            {
                IsMove = false;
                ratio = 1;
                if (_EndPos.X < 0)
                {
                    _Actor.SetAnimation(RenroZo.Animation.AnimationID.ID.Idle_Left);
                }
                else
                {
                    _Actor.SetAnimation(RenroZo.Animation.AnimationID.ID.Idle_Right);
                }
            }

            _Actor.Trans.X = _StartPos.X + _EndPos.X * ratio;
            _Actor.Trans.Z = _StartPos.Y + _EndPos.Y * ratio;
        }
    }
}
