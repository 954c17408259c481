/*
 * Draws one status panel for each entered player, with a background, icon, centered name,
 * player-slot image, experience bar and stat values shown as digit images. The constructor loads
 * all textures from DataManager.ImagesResource and sets the draw order and the screen offset. Init
 * must run before Draw, because Draw reads the player array it stores. _DrawNumber lays digits
 * leftward from a right edge and returns the width it used, so Draw can put the slash and the
 * current experience just left of NextExp. Update does nothing here, so a subclass drives any
 * change to _Color.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using RenroZo.Data;
using RenroZo.RSMath;

namespace RenroZo.Display
{
  /// <summary>
  /// パーティーの状態などを表示します
  /// </summary>
  public class PartyStatus : BitmapObj
  {
    Texture2D _BackTexture;
    /// <summary>
    /// Digit images indexed by digit value, used for the experience row (NextExp and current Exp).
    /// </summary>
    static string[] NUM3_PATH_LIST = new string[10] {
      "/sys/num3/0.png",
      "/sys/num3/1.png",
      "/sys/num3/2.png",
      "/sys/num3/3.png",
      "/sys/num3/4.png",
      "/sys/num3/5.png",
      "/sys/num3/6.png",
      "/sys/num3/7.png",
      "/sys/num3/8.png",
      "/sys/num3/9.png"
    };
    protected Texture2D[] _Num3List;

    /// <summary>
    /// Digit images indexed by digit value, used for level and the stat values.
    /// </summary>
    static string[] NUM5_PATH_LIST = new string[10] {
      "/sys/num5/0.png",
      "/sys/num5/1.png",
      "/sys/num5/2.png",
      "/sys/num5/3.png",
      "/sys/num5/4.png",
      "/sys/num5/5.png",
      "/sys/num5/6.png",
      "/sys/num5/7.png",
      "/sys/num5/8.png",
      "/sys/num5/9.png"
    };
    protected Texture2D[] _Num5List;

    /// <summary>
    /// One image per player slot, chosen in Draw by the player's position in the array.
    /// </summary>
    static string[] PLAYER_INDEX_IMG_PATH_LIST = new string[4] {
      "/sys/other/player_icon/1.png",
      "/sys/other/player_icon/2.png",
      "/sys/other/player_icon/3.png",
      "/sys/other/player_icon/4.png"
    };

    /// <summary>
    /// Tint for every draw in Draw; Init resets it to opaque white, and StageBonus changes only its
    /// alpha to fade panels in and out.
    /// </summary>
    protected Color _Color;

    Texture2D _SlashTxt;

    /// <summary>
    /// Scratch buffer that _DrawNumber fills with up to six digit textures, rightmost first; a null
    /// entry ends the number.
    /// </summary>
    Texture2D[] _NumberTexture;

    public PartyStatus( Queue<BitmapObj> queue )
      : base( queue )
    {
      _NumberTexture = new Texture2D[6];
      _BackTexture = DataManager.ImagesResource["/sys/status/back.png"];
      _ExpBar = DataManager.ImagesResource["/sys/status/exp_bar.png"];

      _Num3List = new Texture2D[10];
      _Num5List = new Texture2D[10];

      for ( int i = 0; i < 10; i++ )
      {
        _Num3List[i] = DataManager.ImagesResource[NUM3_PATH_LIST[i]];
        _Num5List[i] = DataManager.ImagesResource[NUM5_PATH_LIST[i]];
      }

      _PlayerIndexImgList = new Texture2D[PLAYER_INDEX_IMG_PATH_LIST.Length];
      for ( int i = 0; i < PLAYER_INDEX_IMG_PATH_LIST.Length; i++ )
      {
        _PlayerIndexImgList[i] = DataManager.ImagesResource[PLAYER_INDEX_IMG_PATH_LIST[i]];
      }

      // Trans is the top-left of the first panel; Draw shifts each later panel 298 pixels to the
      // right.
      ZIndex = 12000;
      CameraWeight = 0;
      Trans.X = 64;
      Trans.Y = 117;

      _SlashTxt = DataManager.ImagesResource["/sys/num3/s.png"];
    }

    protected PlayerObj[] _Players;
    protected int _PlayerCount;

    Texture2D _ExpBar;
    Texture2D[] _PlayerIndexImgList;

    /// <summary>
    /// player_count is stored but not read by Draw, which walks the whole array and skips players
    /// whose IsEntry is false.
    /// </summary>
    public virtual void Init( PlayerObj[] players, int player_count )
    {
      _Players = players;
      _PlayerCount = player_count;
      _Color = Color.White;
    }

    public override void Update( GameTime gameTime )
    {
    }

    public override void Draw( Graphics g, RenroZo.Camera.Camera2D camera )
    {
      // Immediate mode sends each draw at once in call order, so later images such as the bar and
      // digits land on top of the background.
      g.SpriteBatch.Begin( SpriteSortMode.Immediate, BlendState.NonPremultiplied );

      for ( int i = 0; i < _Players.Length; i++ )
      {
        PlayerObj player = _Players[i];
        if ( player.IsEntry )
        {
          // Panel origin for slot i, e.g. i = 2 gives x = 64 + 596 = 660 at y 117.
          Vector2 pos = new Vector2( Trans.X + i * 298, Trans.Y );
          g.SpriteBatch.Draw( _BackTexture, pos, _Color );
          g.SpriteBatch.Draw( player.IconImage, new Vector2( pos.X + 98, pos.Y + 25 ), _Color );
          // Subtracting half the name width centers the name image on pos.X + 140.
          g.SpriteBatch.Draw( player.NameImage, new Vector2( pos.X + 140 - player.NameImage.Width / 2, pos.Y + 129 ), _Color );
          g.SpriteBatch.Draw( _PlayerIndexImgList[i], new Vector2( pos.X + 15, pos.Y + 26 ), _Color );

          // Fraction of the bar to fill, capped at 1 so the bar never passes 157 px; e.g. Exp 150
          // and NextExp 200 give 0.75, which is a width of 117 after truncation.
          float expRate = ( float )player.ChrParam.Exp / ( float )player.NextExp;
          if ( expRate > 1 )
          {
            expRate = 1;
          }
          g.SpriteBatch.Draw( _ExpBar, new Rectangle( ( int )pos.X + 99, ( int )pos.Y + 217, ( int )( expRate * 157 ), 18 ), _Color );

          _DrawNumber( g, _Num5List, player.ChrParam.Level, new Vector2( pos.X + 240, pos.Y + 174 ) );
          _DrawNumber( g, _Num5List, player.ChrParam.HP_MAX, new Vector2( pos.X + 240, pos.Y + 252 ) );
          _DrawNumber( g, _Num5List, player.ChrParam.MP_MAX, new Vector2( pos.X + 240, pos.Y + 292 ) );
          _DrawNumber( g, _Num5List, player.ChrParam.Atk, new Vector2( pos.X + 240, pos.Y + 335 ) );
          _DrawNumber( g, _Num5List, player.ChrParam.Defense, new Vector2( pos.X + 240, pos.Y + 372 ) );
          _DrawNumber( g, _Num5List, ( int )player.ChrParam.Speed, new Vector2( pos.X + 240, pos.Y + 412 ) );
          _DrawNumber( g, _Num5List, ( int )player.ChrParam.Jump, new Vector2( pos.X + 240, pos.Y + 455 ) );

          // NextExp ends at pos.X + 240, and its returned width moves the slash and the current
          // Exp left of it; with 10 px digits, NextExp 200 is 30 px wide, so the slash is at pos.X
          // + 210 and Exp ends at pos.X + 200.
          int expOffsetX = _DrawNumber( g, _Num3List, player.NextExp, new Vector2( pos.X + 240, pos.Y + 220 ) );
          g.SpriteBatch.Draw( _SlashTxt, new Vector2( pos.X + 240 - expOffsetX, pos.Y + 220 ), _Color );
          _DrawNumber( g, _Num3List, player.ChrParam.Exp, new Vector2( pos.X + 230 - expOffsetX, pos.Y + 220 ) );
        }
      }

      g.SpriteBatch.End();
    }

    /// <summary>
    /// Returns the total pixel width drawn so callers can place text to the left; the number's
    /// right edge is pos.X and the digits grow leftward.
    /// </summary>
    protected int _DrawNumber( Graphics g, Texture2D[] image_list, int number, Vector2 pos )
    {
      // Log10 can't be used for zero, so zero is drawn as a single '0' digit.
      if ( number == 0 )
      {
        _NumberTexture[0] = image_list[0];
        _NumberTexture[1] = null;
      }
      else
      {
        // Digit count, e.g. 345 gives log10 ≈ 2.54, truncated to 2, plus 1 for 3 digits; at most
        // six slots are filled.
        int n = ( int )Math.Log10( number ) + 1;
        for ( int i = 0; i < _NumberTexture.Length; i++ )
        {
          // Puts a null after the last digit so the draw loop stops; when there are six digits the
          // loop ends without it.
          if ( n <= i )
          {
            _NumberTexture[i] = null;
            break;
          }
          // Slot i takes the digit that RSMath.Lib.NumberAt returns for position i; slot 0 is
          // drawn rightmost.
          int no = RSMath.Lib.NumberAt( number, i );
          _NumberTexture[i] = image_list[no];
        }
      }

      int offsetX = 0;
      for ( int i = 0; i < _NumberTexture.Length; i++ )
      {
        Texture2D t = _NumberTexture[i];
        if ( t == null )
        {
          break;
        }

        // Each slot is drawn left of the one before it, offset by the widths already drawn.
        g.SpriteBatch.Draw( t, new Vector2( pos.X - ( offsetX ), pos.Y ), _Color );
        offsetX += t.Width;
      }
      return offsetX;
    }
  }
}
