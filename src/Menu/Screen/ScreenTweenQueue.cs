/*
 * Tweens one ScreenTransform from its current position and alpha to target values over a given
 * number of milliseconds. Init records the start values from the transform and arms the tween;
 * Update, called each frame, writes interpolated values back into the transform. When time runs
 * out, the exact targets are set and TweenComplete is raised with EndIndex.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using RenroZo;
using RenroZo.Data;

namespace RenroZo.Menu.Screen
{
  public class ScreenTweenQueue
  {
    public delegate void ScreenTweenCompleteEventHandler( int index );
    public event ScreenTweenCompleteEventHandler TweenComplete;

    public Vector2 Position;
    public float Alpha;
    public int PlayTime;
    int _CurrentPlayTime;

    public Vector2 StartPosition;
    public float StartAlpha;

    public bool IsActive;
    public ScreenTransform TargetTrans;

    public int EndIndex;

    public ScreenTweenQueue()
    {
    }

    public void Init( ScreenTransform trans, int play_time, Vector2 position, float alpha, int end_index )
    {
      TargetTrans = trans;
      IsActive = true;
      PlayTime = _CurrentPlayTime = play_time;
      Position = position;
      Alpha = alpha;
      // Start values are read from the transform at Init, so the tween begins wherever the
      // transform is at that moment.
      StartPosition = TargetTrans.Position;
      StartAlpha = TargetTrans.Alpha;
      EndIndex = end_index;
    }

    public void Update( GameTime gameTime )
    {
      if ( !IsActive )
      {
        return;
      }

      _CurrentPlayTime -= gameTime.ElapsedGameTime.Milliseconds;
      // Completion fires once the remaining time drops below zero, after the exact target is set.
      if ( _CurrentPlayTime < 0 )
      {
        IsActive = false;
        TargetTrans.Position = Position;
        TargetTrans.Alpha = Alpha;
        if ( TweenComplete != null )
        {
          TweenComplete( EndIndex );
        }
        return;
      }

      // Progress rises from 0 to 1 as time elapses; e.g. PlayTime 400 with 100 ms left gives 0.75.
      // Alpha changes linearly with it.
      float per = 1.0f - ( ( float )_CurrentPlayTime / ( float )PlayTime );
      TargetTrans.Alpha = StartAlpha * ( 1.0f - per ) + Alpha * per;

      // Position uses a sine ease-out: at progress 0.5 the motion is already about 0.71 of the
      // way, so it moves fast at first and slows near the end.
      float r = ( float )System.Math.Sin( per * ( System.Math.PI / 2 ) );
      TargetTrans.Position.X = StartPosition.X * ( 1.0f - r ) + Position.X * r;
      TargetTrans.Position.Y = StartPosition.Y * ( 1.0f - r ) + Position.Y * r;
    }
  }
}
