using RenroZo.LoaderInfo;
using RenroZo.Display;
using Microsoft.Xna.Framework;

namespace RenroZo.Scean
{
    /// <summary>
    /// ステージ切替を高速化する為に、実データを保持しておくためのクラス
    /// </summary>
    public class StageData
    {
        #region 通常提示サイズ
        /// <summary>
        /// These are const, so other assemblies copy the 1280x720 values in when they compile.
        /// Changing them means rebuilding those assemblies too.
        /// </summary>
        public const int DISPLAY_WIDTH = 1280;
        public const int DISPLAY_HEIGHT = 720;
        #endregion



        /// <summary>
        /// シーンID
        /// </summary>
        public string SceneID;

        /// <summary>
        /// シーン画像 背景情報リスト
        /// </summary>
        public SceneItemInfo[][] SceneItemInfos;

        /// <summary>
        /// シーン画像 実体配列
        /// </summary>
        public BitmapObj[][] SceneItems;

        /// <summary>
        /// キャラクター 情報リスト
        /// </summary>
        public SceneItemInfo[][] Characters;

        /// <summary>
        /// 罠 情報リスト
        /// </summary>
        public SceneItemInfo[][] Traps;

        /// <summary>
        /// 各XIndexまで、描画データの生成が終わったかどうか
        /// </summary>
        public bool[] AddedXIndexList;

        /// <summary>
        /// イベントトリガエリア 数
        /// </summary>
        public int XIndexCount;

        /// <summary>
        /// プレイヤーキャラの開始位置
        /// </summary>
        public Vector2 StartPos;

        /// <summary>
        /// タイミングアクション対応
        /// </summary>
        public string[] Events;

        /// <summary>
        /// タイミングアクションの範囲指定
        /// </summary>
        public EventArea[][] EventAreas;

        /// <summary>
        /// タイミングアクション呼び出し時に、下のイベント情報を紐づけるためのキー
        /// </summary>
        public string EventFileKey;

        /// <summary>
        /// シーン遷移 処理系イベントのトリガ
        /// </summary>
        public string EnterEvent;

        /// <summary>
        /// データの器を作る
        /// </summary>
        /// <param name="scene_info"></param>
        public StageData(SceneInfo scene_info)
        {
            //一意のシーンID
            this.SceneID = scene_info.SceneID;

            //シーンのイベントファイルマップ用キー
            this.EventFileKey = scene_info.EventFileKey;

            //シーン突入時イベント
            this.EnterEvent = scene_info.EnterEvent;

            //シーン Xインデックス数
            this.XIndexCount = scene_info.XIndexMax + 1;

            //シーン情報 生成
            this.SceneItemInfos = new SceneItemInfo[XIndexCount][];

            //シーン画像 器 生成
            this.SceneItems = new BitmapObj[XIndexCount][];

            //キャラ情報 生成
            this.Characters = new SceneItemInfo[XIndexCount][];

            //罠 生成
            this.Traps = new SceneItemInfo[XIndexCount][];

            //タイミングアクションの操作対応
            this.Events = new string[XIndexCount];

            //IベントエリアXインデックスごと
            this.EventAreas = new EventArea[XIndexCount][];

            //表示データ生成済みか
            this.AddedXIndexList = new bool[XIndexCount];
            

            //Xインデックスごとの、シーン画像実体の領域
            //※この時点では、コンテナだけ
            for(int i = 0; i < XIndexCount; ++i)
            {
                //背景情報
                this.SceneItemInfos[i] = new SceneItemInfo[scene_info.SceneItemsListCount[i]];

                //シーン情報
                this.SceneItems[i] = new BitmapObj[scene_info.SceneItemsListCount[i]];

                //キャラ情報
                this.Characters[i] = new SceneItemInfo[scene_info.CharactersListCount[i]];

                //罠 生成
                this.Traps[i] = new SceneItemInfo[scene_info.TrapsListCount[i]];

                //イベントエリア
                this.EventAreas[i] = new EventArea[scene_info.EventAreasListCount[i]];

                //イベントエリアの実データを生成しておく
                for (int e = 0; e < this.EventAreas[i].Length; ++e)
                {
                    // The slots in the other per-section arrays stay null here. Only event areas
                    // get real objects now, so EventAreas[i][e] is never null after construction.
                    // A section count of zero gives an empty array rather than null.
                    this.EventAreas[i][e] = new EventArea();
                }

                // Every section starts out as not yet built for drawing. Sections run from 0 to
                // XIndexMax, so an XIndexMax of 4 gives 5 sections. Each per-section count list in
                // scene_info needs at least that many entries, or the loop throws
                // IndexOutOfRangeException.
                this.AddedXIndexList[i] = false;            
            }
        }
    }
}
