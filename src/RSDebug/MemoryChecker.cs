/*
 * Debug overlay that draws the managed heap size, the number of Draw calls in which that size
 * changed, and a scaled percentage figure with a bar, using digit images loaded in Init. All state
 * is static, so there is one shared overlay, and Init must run before Draw. Each Draw reads
 * GC.GetTotalMemory without forcing a collection, compares it with the previous reading, draws
 * three numbers at offsets from Position, and then draws the bar.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace RenroZo.RSDebug
{
  /// <summary>
  /// メモリチェッカー
  /// </summary>
  class MemoryChecker
  {
    private const float XBOX_MEMORY = 512f * 1024f;

    static NumberDisplay _Nnumber; // メモリ表示用

    static int old_memory = 0;
    static int memory_change_count = 0;

    public static Point Position;

    static Texture2D _bar_back_image;
    static Texture2D _bar_front_image;

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="ImagesResource">画像リソースの辞書型</param>
    public static void Init( Dictionary<string, Texture2D> ImagesResource, Point position )
    {
      Position = position;
      Texture2D[] numbers = new Texture2D[10];
      for ( int i = 0; i < numbers.Length; i++ )
      {
        numbers[i] = ImagesResource["/sys/num2/" + i + ".png"];
      }
      _Nnumber = new NumberDisplay( numbers );
      _bar_back_image = ImagesResource["/sys/other/blank1.png"];
      _bar_front_image = ImagesResource["/sys/other/blank2.png"];
    }

    /// <summary>
    /// 描画
    /// </summary>
    /// <param name="spriteBatch">スプライトバッチ</param>
    public static void Draw( SpriteBatch spriteBatch )
    {
      int memory = ( int )GC.GetTotalMemory( false );

      // Counts changes between Draw calls, not individual allocations; several changes within one
      // frame count once.
      if ( memory != old_memory )
      {
        memory_change_count++;
        old_memory = memory;
      }

      // メモリ表示
      _Nnumber.Draw( spriteBatch, memory, 10 + Position.X, 10 + Position.Y );
      _Nnumber.Draw( spriteBatch, memory_change_count, 10 + Position.X, 30 + Position.Y );

      // The heap size divided by the constant is shown truncated; multiplied by 0.01 it becomes
      // the bar's horizontal scale factor, e.g. a displayed 50 gives 0.5, so the front bar is
      // scaled 1.4 wide against the back bar's 3.
      float per = memory / XBOX_MEMORY;
      _Nnumber.Draw( spriteBatch, ( int )per, 10 + Position.X, 50 + Position.Y );
      per *= 0.01f;

      spriteBatch.Begin();
      // Both bars are stretched images; the front bar is inset 2 px right and 3 px down and drawn
      // thinner, so it sits inside the back bar.
      spriteBatch.Draw( _bar_back_image, new Vector2( 100 + Position.X, 50 + Position.Y ), null, Color.White, 0, Vector2.Zero, new Vector2( 3f, 0.5f ), 0, 0 );
      spriteBatch.Draw( _bar_front_image, new Vector2( 102 + Position.X, 53 + Position.Y ), null, Color.White, 0, Vector2.Zero, new Vector2( per * 2.8f, 0.3f ), 0, 0 );
      spriteBatch.End();
    }
  }
}
