namespace Link.PhotoShare.InkDrawColors
{
    /// <summary>
    /// Colors are "#AARRGGBB" strings with alpha ff, so every pen color is fully opaque; constants
    /// are compiled into callers.
    /// </summary>
    public class InkDrawColors
    {
        /// <summary>
        /// 黑色
        /// </summary>
        public const string ColorBlack = "#ff000000";

        /// <summary>
        /// 黄色
        /// </summary>
        public const string ColorYellow = "#ffffff00";

        /// <summary>
        /// 蓝色
        /// </summary>
        public const string ColorBlue = "#ff2981ee";

        /// <summary>
        /// 绿色
        /// </summary>
        public const string ColorGreen = "#ff30b330";

        /// <summary>
        /// 红色
        /// </summary>
        public const string ColorRed = "#ffec3838";
    }
}
