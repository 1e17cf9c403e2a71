namespace Link.PhotoShare.Models
{
    /// <summary>
    /// 图片的显示模式
    /// </summary>
    public enum PictureModeTypes
    {
        /// <summary>
        /// 无
        /// </summary>
        None,

        /// <summary>
        /// 批注模式
        /// </summary>
        InkDraw,

        /// <summary>
        /// 图片模式
        /// </summary>
        Photo
    }

    /// <summary>
    /// 图片旋转角度
    /// </summary>
    public enum RotateTypes
    { 
        /// <summary>
        /// Each member's ordinal equals its angle divided by 90, so Rotate270 is 3.
        /// </summary>
        Rotate0,
        Rotate90,
        Rotate180,
        Rotate270
    }
}
