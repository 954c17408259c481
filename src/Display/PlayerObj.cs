/*
 * Player-controlled character that reads the gamepad for its own player slot each frame in
 * Operation. Holding the right shoulder charges MP; the sticks and face buttons move, roll,
 * attack, throw and jump. SetPlayerIndex must run before the object is added to the screen, since
 * it sets the pad index, the uid and the icon paths that AddedBitmapScreen and DrawStatus use.
 * AddExp handles level-ups by raising NextExp, applying LevelUpParam gains and swapping skill
 * lists, and reports through its return value whether a level or a skill was gained. The charge
 * particle emitter is removed when charging ends, when a hit lands, or when MP reaches its
 * maximum.
 */
using System.Collections.Generic;
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using RenroZo;
using RenroZo.Sound;
using RenroZo.Data;
using RenroZo.Character;
using RenroZo.Skill;
using RenroZo.Animation;
using RenroZo.Menu;
using RenroZo.LoaderInfo;
using RenroZo.RSEffect;
using RenroZo.Display;
using RenroZo.Camera;

namespace RenroZo.Display
{
  public class PlayerObj : BitmapCharacter
  {
    /// <summary>
    /// While charging, the sound plays when the timer's old value exceeds this, so it plays on
    /// every 12th charging frame (values 0 through 11, then reset).
    /// </summary>
    const int CHARGE_SOUND_TIME = 10;
    int _ChargeSoundTimer;
    /// <summary>
    /// Level cap; AddExp stops leveling at this value.
    /// </summary>
    const int MAX_LV = 99;
    public bool IsEntry;
    public PlayerIndex PlayerIndex;
    int _PlayerIndex;
    string _ChrUid;
    /// <summary>
    /// Experience threshold for the next level; ChrParam.Exp counts up toward it and is reduced by
    /// it on each level-up.
    /// </summary>
    public int NextExp;
    public LevelUpParam LevelUpParam;
    /// <summary>
    /// Last attacked character, shown by DrawStatus; Update clears it once the target is inactive.
    /// </summary>
    BitmapCharacter _AtkTartgetChr;
    bool _IsCharge;
    /// <summary>
    /// Fractional MP gathered while charging; whole units are moved into ChrParam.MP.
    /// </summary>
    float _ChargeValue;
    BitmapImageObj _PlayerIcon;
    string _PlayerIconPath;
    Texture2D _PlayerIconImgS;

    public PlayerObj( Queue<BitmapObj> queue )
      : base( queue )
    {
      LevelUpParam = new LevelUpParam();
      _JumpCountMax = 2;
    }

    public void SetPlayerIndex( int index )
    {
      // Index 0 maps to the first gamepad and gives uid "player1" and icon file "1.png".
      PlayerIndex = (PlayerIndex)index;
      _PlayerIndex = index;
      _ChrUid = "player" + (index + 1);
      _PlayerIconPath = "/sys/other/player_icon/" + (index + 1) + ".png";
      _PlayerIconImgS = DataManager.ImagesResource["/sys/other/player_icon/" + (index + 1) + "_s.png"];
    }

    public string GetChrUid()
    {
      return _ChrUid;
    }

    public override void Init( Rectangle rect, ChrInfo chrInfo, MotionList motion_list, SkillList skill_list )
    {
      // The base setup runs first, then the level-up table and the first threshold are read from
      // the same chrInfo.
      base.Init( rect, chrInfo, motion_list, skill_list );
      LevelUpParam.Init( chrInfo );
      NextExp = chrInfo.LevelUp_NextExp;
    }

    public void Operation( InputState input )
    {
      // Input is ignored completely, charging included, when the player can't be operated, is
      // dead, or has an active action queue.
      if ( !IsOperation )
      {
        return;
      }

      if ( !isAlive )
      {
        return;
      }

      if ( CurrentActionQueue.IsActive )
      {
        return;
      }

      GamePadState gs = input.GetGamePadState( PlayerIndex );

      // Holding the shoulder charges every frame and returns early, so no movement, attack, throw
      // or jump is read while it is held.
      if ( input.IsButtonDown( Buttons.RightShoulder, PlayerIndex ) )
      {
        // Only the first charging frame resets the counters and creates the emitter; if the
        // emitter is removed later in the same hold, it isn't recreated until a new charge starts.
        if ( !_IsCharge )
        {
          _IsCharge = true;
          _ChargeValue = 0;
          _ChargeSoundTimer = 0;

          if ( _PEmitter == null )
          {
            _PEmitter = BitmapScreen.DB.GetPEmitter( StringDB.effect_charge_p );
            if ( _PEmitter != null )
            {
              BitmapScreen.Add( _PEmitter );
            }
          }
        }

        if ( Dir == DirectionType.Left )
        {
          SetAnimation( AnimationID.ID.Charge_Left );
        }
        else
        {
          SetAnimation( AnimationID.ID.Charge_Right );
        }
        _isMoveAnimation = true;

        // Keeps the emitter on the player, one Z step above it.
        if ( _PEmitter != null )
        {
          _PEmitter.Trans.X = Trans.X;
          _PEmitter.Trans.Y = Trans.Y;
          _PEmitter.Trans.Z = Trans.Z + 1;
        }

        if ( _ChargeSoundTimer++ > CHARGE_SOUND_TIME )
        {
          _ChargeSoundTimer = 0;
          SoundController.Play( StringDB.sound_effect_byoro01_a );
          _CurrentEffect.Init( 100, 1.0f, 0 );
        }

        // The per-frame gain is 0.5% of MP_MAX; with MP_MAX 100 the fraction goes 0.5, 1.0, 1.5,
        // so the first MP point comes on the third frame because the loop needs strictly more than
        // 1.0.
        _ChargeValue += ChrParam.MP_MAX * 0.005f;

        // A loop rather than a single check, so gains of 2 or more per frame (MP_MAX 400 or
        // higher) are fully moved into MP.
        while ( _ChargeValue > 1.0f )
        {
          _ChargeValue--;
          ChrParam.MP++;
        }

        // At full MP the value is clamped and the emitter removed, but the charge pose and the
        // early return continue while the button is held.
        if ( ChrParam.MP > ChrParam.MP_MAX )
        {
          ChrParam.MP = ChrParam.MP_MAX;
          if ( _PEmitter != null )
          {
            BitmapScreen.Remove( _PEmitter );
            _PEmitter = null;
          }
        }

        ChrStatus.Update();

        return;
      }
      else
      {
        // On the first frame after release, charging ends and the idle pose is restored; normal
        // input is then read in the same frame.
        if ( _IsCharge )
        {
          _IsCharge = false;
          if ( _PEmitter != null )
          {
            BitmapScreen.Remove( _PEmitter );
            _PEmitter = null;
          }
          if ( Dir == DirectionType.Left )
          {
            SetAnimation( AnimationID.ID.Idle_Left );
          }
          else
          {
            SetAnimation( AnimationID.ID.Idle_Right );
          }
        }
      }

      if ( gs.ThumbSticks.Left != Vector2.Zero )
      {
        // Stick Y is negated because the gamepad reports up as positive while the screen Y axis
        // grows downward.
        Move( gs.ThumbSticks.Left.X, gs.ThumbSticks.Left.Y * -1.0f );
      }

      if ( gs.ThumbSticks.Right != Vector2.Zero )
      {
        _Roll( gs.ThumbSticks.Right.X, gs.ThumbSticks.Right.Y * -1.0f );
      }
      
      if ( input.IsButtonPress( Buttons.X, PlayerIndex ) )
      {
        // Picking up an item takes priority; an attack is made only when GetItem returns false,
        // and Trans.Y below zero selects the jump attack.
        if ( !BitmapScreen.ChrController.GetItem( this ) )
        {
          if ( Trans.Y < 0 )
          {
          _Attack_Proc( _CurrentSkill.Jump );
          }
          else
          {
            _Attack_Proc( _CurrentSkill.Normal );
          }
        }
      }

      if ( input.IsButtonPress( Buttons.B, PlayerIndex ) )
      {
        // Checked in order: down selects Special1, a strong sideways push selects Special2 (the
        // jump version when Trans.Y is below zero), and up selects Special3, so a down-diagonal
        // picks Special1 and a neutral stick does nothing.
        if ( gs.ThumbSticks.Left.Y < -0.5f )
        {
          _Attack_Proc( _CurrentSkill.Special1 );
        }
        else if ( System.Math.Abs( gs.ThumbSticks.Left.X ) > 0.5f )
        {
          if ( Trans.Y < 0 )
          {
            _Attack_Proc( _CurrentSkill.Special2_Jump );
          }
          else
          {
            _Attack_Proc( _CurrentSkill.Special2 );
          }
        }
        else if ( gs.ThumbSticks.Left.Y > 0.5f )
        {
          _Attack_Proc( _CurrentSkill.Special3 );
        }
      }

      if ( input.IsButtonPress( Buttons.A, PlayerIndex ) )
      {
        // Throws in the left-stick direction, with Y negated as in Move.
        ThrowWeapon( gs.ThumbSticks.Left.X, gs.ThumbSticks.Left.Y * -1.0f );
      }

      if ( input.IsButtonPress( Buttons.Y, PlayerIndex ) )
      {
        // Jumps using only the horizontal stick value.
        Jump( gs.ThumbSticks.Left.X, 0 );
      }
    }

    /// <summary>
    /// A landed hit cancels charging and removes its emitter.
    /// </summary>
    public override bool Damage( int atk, int wait_frame, Vector2 blow_force )
    {
      bool ret = base.Damage( atk, wait_frame, blow_force );
      if ( ret )
      {
        _IsCharge = false;
        if ( _PEmitter != null )
        {
          BitmapScreen.Remove( _PEmitter );
          _PEmitter = null;
        }
      }
      return ret;
    }

    public override void Update( GameTime gameTime )
    {
      base.Update( gameTime );

      // Drops the target reference once it is inactive, so DrawStatus stops showing it.
      if ( _AtkTartgetChr != null && !_AtkTartgetChr.IsActive )
      {
        _AtkTartgetChr = null;
      }

      if ( _PlayerIcon != null )
      {
        // The overhead icon follows the player, 150 units above it.
        _PlayerIcon.Trans.X = Trans.X;
        _PlayerIcon.Trans.Y = Trans.Y - 150;
        _PlayerIcon.Trans.Z = Trans.Z;
      }
    }

    public void SetAtkTargetChr( BitmapCharacter chr )
    {
      _AtkTartgetChr = chr;
    }

    public void DrawStatus( Graphics g )
    {
      // Status slot origin, e.g. index 1 gives x = 64 + 291 = 355.
      Vector2 pos = new Vector2( 64 + _PlayerIndex * 291, 36 );

      ChrStatus.DrawSelf( g, pos );
      g.SpriteBatch.Begin( SpriteSortMode.Immediate, BlendState.NonPremultiplied );
      g.SpriteBatch.Draw( _PlayerIconImgS, pos + new Vector2( 10, 10 ), Color.White );
      g.SpriteBatch.End();

      if ( _AtkTartgetChr != null && _AtkTartgetChr.IsActive )
      {
        // The target's status is drawn below this player's own status, at y 145.
        _AtkTartgetChr.ChrStatus.DrawTarget( g, new Vector2( 64 + _PlayerIndex * 291, 145 ) );
      }
    }

    /// <summary>
    /// Returns 0 for no level-up, 1 for at least one level gained, and 2 when a gained level also
    /// replaced the skill list.
    /// </summary>
    public override int AddExp( int exp, bool is_anim )
    {
      int ret = 0;
      ChrParam.Exp += exp;

      int reach_level_count = 0;
      if ( ChrParam.Level < MAX_LV )
      {
        // Strictly greater, so Exp equal to NextExp doesn't level up. The threshold grows by L×100
        // + (L−1)×100 for old level L; e.g. level 1 with NextExp 100 and Exp 250 becomes level 2
        // with Exp 150 and NextExp 200, and the loop stops.
        while ( ChrParam.Exp > NextExp && ChrParam.Level < MAX_LV )
        {
          ChrParam.Exp -= NextExp;
          NextExp += ( ChrParam.Level * 100 ) + ( ChrParam.Level - 1 ) * 100;
          ChrParam.Level++;
          reach_level_count++;
          // Stat gains are applied once for each level reached.
          LevelUpParam.Add( ChrParam );
          if ( LevelUpParam.Skill.ContainsKey( ChrParam.Level ) )
          {
            // When the table has an entry for the new level, the skill list is replaced and the
            // current skill is rebuilt for the held weapon's skill type, or Hand when no weapon is
            // held.
            _SkillList = BitmapScreen.DB.GetSkill( LevelUpParam.Skill[ChrParam.Level] );
            _SetSkill( GetWeapon() == null ? SkillList.SkillType.Hand : GetWeapon().SkillType );
            ret = 2;
          }
        }
      }
      else
      {
        // At the cap, Exp is pinned to NextExp, so the PartyStatus experience bar shows full.
        ChrParam.Exp = NextExp;
      }

      // The effect is shown only when is_anim is true, but the sound plays for any level-up; 1 is
      // returned unless a skill already set 2.
      if ( reach_level_count > 0 )
      {
        if ( is_anim )
        {
          BitmapEffect levelup_effect = BitmapScreen.DB.GetBitmapEffect( StringDB.effect_level_up, Trans.X, Trans.Y, Trans.Z );
          if ( levelup_effect != null )
          {
            levelup_effect.SetConstrain( this );
            BitmapScreen.Add( levelup_effect );
          }
        }
        SoundController.Play( StringDB.sound_effect_eco03 );
        if ( ret == 0 )
        {
          ret = 1;
        }
      }

      base.AddExp( exp, false );
      return ret;
    }

    public override void ApplyDefeat()
    {
      base.ApplyDefeat();

      // AlivePlayerCount is shared by all players; only the defeat that brings it to exactly zero
      // fires the event.
      BitmapScreen.ChrController.AlivePlayerCount--;
      if ( BitmapScreen.ChrController.AlivePlayerCount == 0 )
      {
        // 死んだ時のイベントを起動
        BitmapScreen.EventItemController.Exec( StringDB.defeat_player );
      }
    }

    public override void AddedBitmapScreen()
    {
      base.AddedBitmapScreen();
      // The overhead icon is created from the path set in SetPlayerIndex, so that call must come
      // first.
      _PlayerIcon = BitmapScreen.DB.GetBitmapImageObj( DataManager.ImagesResource[_PlayerIconPath], ( int )Trans.X, ( int )Trans.Y, ( int )Trans.Z, 10000, 1.0f );
      BitmapScreen.Add( _PlayerIcon );
    }

    public override void RemovedBitmapScreen()
    {
      base.RemovedBitmapScreen();
      // The icon is removed together with the player and the reference is cleared.
      BitmapScreen.Remove( _PlayerIcon );
      _PlayerIcon = null;
    }
  }
}
