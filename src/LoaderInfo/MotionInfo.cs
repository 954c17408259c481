namespace RenroZo.LoaderInfo
{
    /// <summary>
    /// モーションデータ
    /// </summary>
    public class MotionInfo
    {
        /// <summary>
        /// モーションフレームデータ集合体
        /// </summary>
        public FrameInfo[] Frames;
    }

    /// <summary>
    /// ブロックデータ
    /// </summary>
    public class FrameInfo
    {
        /// <summary>
        /// フレームイメージデータ集合体
        /// </summary>
        public AnimInfo[] Elements;
    }
}
