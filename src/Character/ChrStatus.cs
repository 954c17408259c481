/*
 * Draws a character's status panel: portrait, name, HP and MP bars with digit-image counters, a
 * level readout and, on the player's own panel, an experience bar. Stat numbers become arrays of
 * digit textures and layout offsets only inside _Draw, and only after Update has set _IsUpdate.
 * The cached digits therefore lag behind the stats until Update is called again. DrawTarget and
 * DrawSelf each refresh that cache, then draw everything in one immediate-mode sprite batch.
 * DrawSelectChr draws only a frame, icon and name from passed-in textures.
 */
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
using System;
using RenroZo.Display;
using RenroZo.Data;
using RenroZo.RSMath;

namespace RenroZo.Character
{
	public class ChrStatus
	{
		/// <summary>
		/// Full pixel length of the HP and MP bars; a bar's drawn width is this times current/max,
		/// truncated.
		/// </summary>
		const int BAR_WIDTH = 157;
		const int BAR_WIDTH_XP = 127;
		const int BAR_HEIGHT = 8;

		/// <summary>
		/// Per-digit width used only for layout math; _DrawImageList itself advances by each
		/// texture's real width.
		/// </summary>
		const int NUM_IMAGE_WIDTH = 8;

		static string[] LV_IMAGE_PATH_LIST = 
		{
			"/sys/lv_num/0.png",
			"/sys/lv_num/1.png",
			"/sys/lv_num/2.png",
			"/sys/lv_num/3.png",
			"/sys/lv_num/4.png",
			"/sys/lv_num/5.png",
			"/sys/lv_num/6.png",
			"/sys/lv_num/7.png",
			"/sys/lv_num/8.png",
			"/sys/lv_num/9.png"
		};

		static string[] HP_IMAGE_PATH_LIST = 
		{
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

		BitmapCharacter _Chr;

		Texture2D[] _ImageList_LV;
		Texture2D[] _ImageList_HP_Now;
		Texture2D[] _ImageList_HP_Max;
		Texture2D[] _ImageList_MP_Now;
		Texture2D[] _ImageList_MP_Max;

		int _XPos_HP_Now;
		int _XPos_HP_Max;
		int _XPos_MP_Now;
		int _XPos_MP_Max;

		Texture2D _BarImageHP;
		Texture2D _BarImageMP;
		Texture2D _BarImageXP;

		Texture2D _StatusBack;
		Texture2D _StatusOver;

		Texture2D _StatusBack_T;
		Texture2D _StatusOver_T;

		Texture2D _StatusBack_S;
		Texture2D _StatusOver_S;

		Texture2D _LevelTxt;
		Texture2D _SlashTxt;

		PlayerObj _PlayerObj;

		/// <summary>
		/// Set by Update and cleared once _Draw rebuilds the digit caches. It is false after
		/// construction, so every digit array stays null and no numbers are drawn until Update is
		/// first called.
		/// </summary>
		bool _IsUpdate;

		/// <summary>
		/// Horizontal offset of the level label: 10, 30 or 48 pixels for three-, two- or one-digit
		/// levels, so shorter levels sit further right.
		/// </summary>
		int _LvOffset;

		public ChrStatus ( BitmapCharacter chr )
		{
			_Chr = chr;

			// _PlayerObj stays null for non-player characters; DrawSelf reads NextExp from it, so
			// only player characters can be drawn with DrawSelf.
			if ( _Chr is PlayerObj ) {
				_PlayerObj = _Chr as PlayerObj;
			}

			_ImageList_LV = new Texture2D[3];

			_StatusBack = DataManager.ImagesResource["/sys/ui/status_back.png"];
			_StatusOver = DataManager.ImagesResource["/sys/ui/status_over.png"];

			_StatusBack_T = DataManager.ImagesResource["/sys/ui/status_back_t.png"];
			_StatusOver_T = DataManager.ImagesResource["/sys/ui/status_over_t.png"];

			_StatusBack_S = DataManager.ImagesResource["/sys/ui/status_select_chr_back.png"];
			_StatusOver_S = DataManager.ImagesResource["/sys/ui/status_select_chr_over.png"];

			_BarImageHP = DataManager.ImagesResource["/sys/ui/status_bar_hp.png"];
			_BarImageMP = DataManager.ImagesResource["/sys/ui/status_bar_mp.png"];
			_BarImageXP = DataManager.ImagesResource["/sys/ui/status_bar_xp.png"];

			_LevelTxt = DataManager.ImagesResource["/sys/ui/status_lv_txt.png"];

			_ImageList_HP_Now = new Texture2D[4];
			_ImageList_HP_Max = new Texture2D[4];
			_ImageList_MP_Now = new Texture2D[4];
			_ImageList_MP_Max = new Texture2D[4];

			_SlashTxt = DataManager.ImagesResource["/sys/num3/s.png"];
		}

		/// <summary>
		/// Only marks the cache stale; the rebuild happens on the next DrawTarget or DrawSelf.
		/// </summary>
		public void Update ()
		{
			_IsUpdate = true;
		}

		/// <summary>
		/// Fills image_list from slot 0 with the digit images for keta places and writes a null
		/// after the last digit, where _DrawImageList stops. Example: keta 3 with four slots fills
		/// slots 0–2 from NumberAt(number, 2), (…, 1) and (…, 0), and sets slot 3 to null. If keta
		/// reaches the array length, every slot is filled and no null is written.
		/// </summary>
		void _UpdateImageList ( int keta, Texture2D[] image_list, float number, string[] image_key_list )
		{
			// A negative digit count is treated as one digit, so one slot is still filled.
			if ( keta < 0 ) {
				keta = 1;
			}

			for ( int i = 0 ; i < image_list.Length ; ++i ) {
				if ( keta <= i ) {
					image_list[i] = null;

					return;
				} else {
					// 数
					int num = RSMath.Lib.NumberAt ( number, keta - 1 - i );

					// NumberAt's result indexes the ten-entry path table, so it must lie in 0–9.
					image_list[i] = DataManager.ImagesResource[image_key_list[num]];
				}
			}
		}

		void _Draw ( Graphics g, Vector2 pos )
		{
			if ( _IsUpdate ) {
				// Digit count is floor(log10(n)) + 1: level 7 gives 1, 42 gives 2, 100 gives 3.
				_UpdateImageList ( ( int ) Math.Log10 ( _Chr.ChrParam.Level ) + 1, _ImageList_LV, _Chr.ChrParam.Level, LV_IMAGE_PATH_LIST );

				int keta_hp = ( int ) Math.Log10 ( _Chr.ChrParam.HP ) + 1;
				int keta_hp_max = ( int ) Math.Log10 ( _Chr.ChrParam.HP_MAX ) + 1;
				int keta_mp = ( int ) Math.Log10 ( _Chr.ChrParam.MP ) + 1;
				int keta_mp_max = ( int ) Math.Log10 ( _Chr.ChrParam.MP_MAX ) + 1;

				_UpdateImageList ( keta_hp, _ImageList_HP_Now, _Chr.ChrParam.HP, HP_IMAGE_PATH_LIST );
				_UpdateImageList ( keta_hp_max, _ImageList_HP_Max, _Chr.ChrParam.HP_MAX, HP_IMAGE_PATH_LIST );

				_UpdateImageList ( keta_mp, _ImageList_MP_Now, _Chr.ChrParam.MP, HP_IMAGE_PATH_LIST );
				_UpdateImageList ( keta_mp_max, _ImageList_MP_Max, _Chr.ChrParam.MP_MAX, HP_IMAGE_PATH_LIST );


				// Right-aligns the max value to x = 265 at NUM_IMAGE_WIDTH per digit, then places
				// the current value 12 pixels left of it, with the slash 10 pixels left of the
				// max. Example: max 120 (3 digits) gives 241, current 35 (2 digits) gives 241 − 16
				// − 12 = 213, and the slash sits at 231.
				_XPos_HP_Max = 265 - keta_hp_max * NUM_IMAGE_WIDTH;
				_XPos_HP_Now = _XPos_HP_Max - keta_hp * NUM_IMAGE_WIDTH - 12;

				_XPos_MP_Max = 265 - keta_mp_max * NUM_IMAGE_WIDTH;
				_XPos_MP_Now = _XPos_MP_Max - keta_mp * NUM_IMAGE_WIDTH - 12;

				if ( _Chr.ChrParam.Level >= 100 ) {
					_LvOffset = 10;
				} else if ( _Chr.ChrParam.Level >= 10 ) {
					_LvOffset = 30;
				} else {
					_LvOffset = 48;
				}

				_IsUpdate = false;
			}


		}

		public void DrawTarget ( Graphics g, Vector2 pos )
		{
			_Draw ( g, pos );

			// Immediate sort mode draws in call order, so the order of the Draw calls below is the
			// layering order.
			g.SpriteBatch.Begin ( SpriteSortMode.Immediate, BlendState.NonPremultiplied );

			g.SpriteBatch.Draw ( _StatusBack_T, new Vector2 ( pos.X, pos.Y ), Color.White );
			g.SpriteBatch.Draw ( _Chr.IconImage, new Vector2 ( pos.X, pos.Y ), Color.White );
			g.SpriteBatch.Draw ( _Chr.NameImage, new Vector2 ( pos.X + 108, pos.Y ), Color.White );

			// 30 of 120 HP gives 0.25 × 157 = 39 pixels of bar.
			float barValue_HP = ( float ) _Chr.ChrParam.HP / _Chr.ChrParam.HP_MAX;
			g.SpriteBatch.Draw ( _BarImageHP, new Rectangle ( ( int ) pos.X + 112, ( int ) pos.Y + 40, ( int ) ( barValue_HP * BAR_WIDTH ), BAR_HEIGHT ), Color.White );

			// An MP_MAX of zero draws an empty MP bar instead of dividing by it.
			float barValue_MP = _Chr.ChrParam.MP_MAX > 0 ? ( float ) _Chr.ChrParam.MP / _Chr.ChrParam.MP_MAX : 0;
			g.SpriteBatch.Draw ( _BarImageMP, new Rectangle ( ( int ) pos.X + 112, ( int ) pos.Y + 63, ( int ) ( barValue_MP * BAR_WIDTH ), BAR_HEIGHT ), Color.White );

			// The overlay is drawn after the bars so it frames them; the level and number images
			// follow so they stay on top.
			g.SpriteBatch.Draw ( _StatusOver_T, new Vector2 ( pos.X, pos.Y ), Color.White );

			g.SpriteBatch.Draw ( _LevelTxt, new Vector2 ( pos.X + _LvOffset, pos.Y + 75 ), Color.White );
			_DrawImageList ( g, _ImageList_LV, new Vector2 ( pos.X + _LvOffset + 25, pos.Y + 68 ) );

			g.SpriteBatch.Draw ( _SlashTxt, new Vector2 ( pos.X + _XPos_HP_Max - 10, pos.Y + 40 ), Color.White );
			_DrawImageList ( g, _ImageList_HP_Now, new Vector2 ( pos.X + _XPos_HP_Now, pos.Y + 38 ) );
			_DrawImageList ( g, _ImageList_HP_Max, new Vector2 ( pos.X + _XPos_HP_Max, pos.Y + 38 ) );

			g.SpriteBatch.Draw ( _SlashTxt, new Vector2 ( pos.X + _XPos_MP_Max - 10, pos.Y + 64 ), Color.White );
			_DrawImageList ( g, _ImageList_MP_Now, new Vector2 ( pos.X + _XPos_MP_Now, pos.Y + 62 ) );
			_DrawImageList ( g, _ImageList_MP_Max, new Vector2 ( pos.X + _XPos_MP_Max, pos.Y + 62 ) );

			g.SpriteBatch.End ();
		}

		public void DrawSelf ( Graphics g, Vector2 pos )
		{
			_Draw ( g, pos );

			g.SpriteBatch.Begin ( SpriteSortMode.Immediate, BlendState.NonPremultiplied );

			g.SpriteBatch.Draw ( _StatusBack, new Vector2 ( pos.X, pos.Y ), Color.White );
			g.SpriteBatch.Draw ( _Chr.IconImage, new Vector2 ( pos.X, pos.Y ), Color.White );
			g.SpriteBatch.Draw ( _Chr.NameImage, new Vector2 ( pos.X + 108, pos.Y ), Color.White );

			float barValue_HP = ( float ) _Chr.ChrParam.HP / _Chr.ChrParam.HP_MAX;
			g.SpriteBatch.Draw ( _BarImageHP, new Rectangle ( ( int ) pos.X + 112, ( int ) pos.Y + 40, ( int ) ( barValue_HP * BAR_WIDTH ), BAR_HEIGHT ), Color.White );

			float barValue_MP = ( float ) _Chr.ChrParam.MP / _Chr.ChrParam.MP_MAX;
			g.SpriteBatch.Draw ( _BarImageMP, new Rectangle ( ( int ) pos.X + 112, ( int ) pos.Y + 63, ( int ) ( barValue_MP * BAR_WIDTH ), BAR_HEIGHT ), Color.White );

			// Exp over the player's NextExp, clamped to 1 so surplus experience cannot overrun the
			// bar: 150 of 100 fills all 127 pixels.
			float barValue_XP = ( float ) _Chr.ChrParam.Exp / _PlayerObj.NextExp;
			if ( barValue_XP > 1 ) {
				barValue_XP = 1;
			}
			g.SpriteBatch.Draw ( _BarImageXP, new Rectangle ( ( int ) pos.X + 142, ( int ) pos.Y + 88, ( int ) ( barValue_XP * BAR_WIDTH_XP ), BAR_HEIGHT ), Color.White );

			g.SpriteBatch.Draw ( _StatusOver, new Vector2 ( pos.X, pos.Y ), Color.White );

			g.SpriteBatch.Draw ( _LevelTxt, new Vector2 ( pos.X + _LvOffset, pos.Y + 75 ), Color.White );
			_DrawImageList ( g, _ImageList_LV, new Vector2 ( pos.X + _LvOffset + 25, pos.Y + 68 ) );

			g.SpriteBatch.Draw ( _SlashTxt, new Vector2 ( pos.X + _XPos_HP_Max - 10, pos.Y + 40 ), Color.White );
			_DrawImageList ( g, _ImageList_HP_Now, new Vector2 ( pos.X + _XPos_HP_Now, pos.Y + 38 ) );
			_DrawImageList ( g, _ImageList_HP_Max, new Vector2 ( pos.X + _XPos_HP_Max, pos.Y + 38 ) );

			g.SpriteBatch.Draw ( _SlashTxt, new Vector2 ( pos.X + _XPos_MP_Max - 10, pos.Y + 64 ), Color.White );
			_DrawImageList ( g, _ImageList_MP_Now, new Vector2 ( pos.X + _XPos_MP_Now, pos.Y + 62 ) );
			_DrawImageList ( g, _ImageList_MP_Max, new Vector2 ( pos.X + _XPos_MP_Max, pos.Y + 62 ) );

			g.SpriteBatch.End ();
		}

		/// <summary>
		/// Uses no cached digits, so it neither calls _Draw nor depends on Update.
		/// </summary>
		public void DrawSelectChr ( Graphics g, Vector2 pos, Texture2D icon, Texture2D name )
		{
			g.SpriteBatch.Begin ( SpriteSortMode.Immediate, BlendState.NonPremultiplied );

			g.SpriteBatch.Draw ( _StatusBack_S, new Vector2 ( pos.X, pos.Y ), Color.White );
			g.SpriteBatch.Draw ( icon, new Vector2 ( pos.X, pos.Y ), Color.White );
			g.SpriteBatch.Draw ( name, new Vector2 ( pos.X + 108, pos.Y ), Color.White );

			g.SpriteBatch.Draw ( _StatusOver_S, new Vector2 ( pos.X, pos.Y ), Color.White );

			g.SpriteBatch.End ();
		}

		/// <summary>
		/// Places textures side by side from pos, each after the previous one's width, stopping at
		/// the first null slot or at the end of the array.
		/// </summary>
		void _DrawImageList ( Graphics g, Texture2D[] image_list, Vector2 pos )
		{
			int x = 0;

			for ( int i = 0 ; i < image_list.Length ; ++i ) {
				Texture2D img = image_list[i];

				if ( img == null ) {
					return;
				}

				g.SpriteBatch.Draw ( img, new Vector2 ( pos.X + x, pos.Y ), Color.White );

				x += img.Width;
			}
		}
	}
}
