using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using RenroZo.Data;



namespace RenroZo.Character
{
  /// <summary>
  /// キャラクタのイベント情報
  /// </summary>
  public class ChrEvent
  {
    /// <summary>
    /// 死んだときに実行するイベント
    /// </summary>
    public string Defeat;

    /// <summary>
    /// 情報をコピーします
    /// </summary>
    public void Copy( ChrEvent input )
    {
      // Copies the event name only; strings are immutable, so the copies do not interact.
      Defeat = input.Defeat;
    }

    /// <summary>
    /// 情報をリセットします
    /// </summary>
    public void Reset()
    {
      Defeat = null;
    }
  }
}
