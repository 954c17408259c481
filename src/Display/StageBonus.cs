/*
 * End-of-stage bonus screen that shows the party panels while moving a pool of experience into
 * every entered, living player. Update runs a session state machine: 0 fades in over about a
 * second, 1 waits a second, 2 transfers experience in chunks, 3 waits, 4 fades out, and 5 holds
 * alpha at 0 and sets IsComplete. Init must run before Update and Draw, and callers poll
 * IsComplete to know when the screen is finished. Draw adds a caption and the remaining pool on
 * top of the base panels.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using RenroZo.Data;
using RenroZo.Camera;
using RenroZo.RSEffect;
using RenroZo.Sound;

namespace RenroZo.Display
{
  public class StageBonus : PartyStatus
  {
    /// <summary>
    /// A chunk is given when _ExpTimer exceeds this, which with the counter going 0, 1, 2 means
    /// every third Update.
    /// </summary>
    const int EXP_ADD_TIME = 1;
    int _Exp;
    int _Timer;
    int _Session;
    int _ExpTimer;
    int _AddValue;
    public bool IsComplete { get; private set; }
    int _SoundPlayCounter;

    Texture2D _StageBonusTxt;
    Texture2D[] _Num4List;

    public StageBonus( Queue<BitmapObj> queue )
      : base( queue )
    {
      _Num4List = new Texture2D[10];
      for ( int i = 0; i < 10; i++ )
      {
        _Num4List[i] = DataManager.ImagesResource[NUM4_PATH_LIST[i]];
      }

      _StageBonusTxt = DataManager.ImagesResource["/sys/status/stage_bonus_txt.png"];
    }

    public void Init( PlayerObj[] players, int player_count, int exp )
    {
      base.Init( players, player_count );
      _Exp = exp;
      _Timer = 0;
      _Session = 0;
      _ExpTimer = 0;
      // Chunk size is 1/50 of the pool with a minimum of 1; e.g. exp 1000 gives 20 per chunk, and
      // exp 30 gives 0, raised to 1. Each eligible player receives the whole chunk; it is not
      // split between players.
      _AddValue = exp / 50;
      if ( _AddValue == 0 )
      {
        _AddValue = 1;
      }
      // Starts fully transparent so session 0 fades in.
      _Color.A = 0;

      IsComplete = false;
    }

    public override void Update( GameTime gameTime )
    {
      base.Update( gameTime );
      switch ( _Session )
      {
        case 0:
          _TimerProc( gameTime, 1000 );
          float per = _Timer / 1000.0f;

          // _TimerProc may have just moved to session 1 and reset _Timer to 0, so the _Session
          // check keeps alpha at full instead of dropping to 0 for a frame.
          if ( per > 1.0f || _Session == 1 )
          {
            per = 1.0f;
          }

          _Color.A = ( byte )( 255 * per );
          break;
        case 1:
          _TimerProc( gameTime, 1000 );

          break;
        case 2:
          if ( _Exp > 0 )
          {
            if ( _ExpTimer > EXP_ADD_TIME )
            {
              // Throttles the tick sound to every third chunk.
              if ( _SoundPlayCounter++ > 1 )
              {
                SoundController.Play( StringDB.sound_effect_cursor33 );
                _SoundPlayCounter = 0;
              }

              int val = _AddValue;
              // The last chunk is clipped to what remains; e.g. a pool of 45 with chunk 20 gives
              // 20, 20, 5.
              if ( val > _Exp )
              {
                val = _Exp;
              }
              _ExpTimer = 0;
              _Exp -= val;

              for ( int i = 0; i < _Players.Length; i++ )
              {
                PlayerObj player = _Players[i];
                if ( player.IsEntry && player.isAlive )
                {
                  // A return of 1 or more shows a level-up effect above that player's panel column
                  // (200 + i × 298, matching the PartyStatus spacing), and 2 also shows a skill
                  // effect.
                  int ret = player.AddExp( val, false );
                  if ( ret > 0 )
                  {
                    // レベルアップエフェクト
                    BitmapEffect effectLevelUp = BitmapScreen.DB.GetBitmapEffect( StringDB.effect_bonus_level_up, 200 + i * 298, 250, 0 );
                    if ( effectLevelUp != null )
                    {
                      BitmapScreen.Add( effectLevelUp );
                    }
                    if ( ret == 2 )
                    {
                      // スキル獲得エフェクト
                      BitmapEffect effectSkillUp = BitmapScreen.DB.GetBitmapEffect( StringDB.effect_bonus_skill_up, 200 + i * 298, 200, 0 );
                      if ( effectSkillUp != null )
                      {
                        BitmapScreen.Add( effectSkillUp );
                      }
                    }
                  }
                }
              }
            }
            else
            {
              _ExpTimer++;
            }
          }
          else
          {
            // Once the pool is empty, the next frame moves on; _Timer is still 0 from the last
            // session change.
            _Session++;
          }

          break;
        case 3:
          _TimerProc( gameTime, 1000 );

          break;
        case 4:
          _TimerProc( gameTime, 1000 );
          float per2 = _Timer / 1000.0f;

          // As in the fade-in, the _Session check keeps alpha at 0 on the frame the timer resets
          // into session 5.
          if ( per2 > 1.0f || _Session == 5 )
          {
            per2 = 1.0f;
          }

          _Color.A = ( byte )( 255 * ( 1.0f - per2 ) );

          break;
        case 5:
          // Terminal state; Update stays here and keeps reporting completion.
          _Color.A = 0;

          IsComplete = true;

          break;
      }
    }

    void _TimerProc( GameTime gameTime, int time_max )
    {
      // Adds this frame's milliseconds. Only when the total strictly exceeds time_max does it
      // advance the session and reset to 0, dropping any excess; e.g. at 16 ms per frame, 1008 ms
      // is reached on frame 63.
      _Timer += gameTime.ElapsedGameTime.Milliseconds;
      if ( _Timer > time_max )
      {
        _Session++;
        _Timer = 0;
      }
    }

    static string[] NUM4_PATH_LIST = new string[10] {
      "/sys/num4/0.png",
      "/sys/num4/1.png",
      "/sys/num4/2.png",
      "/sys/num4/3.png",
      "/sys/num4/4.png",
      "/sys/num4/5.png",
      "/sys/num4/6.png",
      "/sys/num4/7.png",
      "/sys/num4/8.png",
      "/sys/num4/9.png"
    };

    public override void Draw( Graphics g, Camera2D camera )
    {
      base.Draw( g, camera );

      g.SpriteBatch.Begin( SpriteSortMode.Immediate, BlendState.NonPremultiplied );

      g.SpriteBatch.Draw( _StageBonusTxt, new Vector2( 350, 80 ), _Color );
      // The remaining pool is drawn right-aligned to x 835 and shrinks during session 2; at zero a
      // single 0 is shown.
      _DrawNumber( g, _Num4List, _Exp, new Vector2( 835, 73 ) );

      g.SpriteBatch.End();
    }
  }
}
