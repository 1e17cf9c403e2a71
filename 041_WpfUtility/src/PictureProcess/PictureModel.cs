/*
 * Carries the pointer or touch data for one input event: the scale deltas and pan translations
 * that PictureProcessing reads when zooming and panning.
 */
namespace WpfUtility.PictureProcess
{
    /// <summary>
    /// 为了提高鼠标有交往需要的数据放到一个实体类里面
    /// </summary>
    public class PictureModel
    {
        public double CenterX { get; set; }

        public double CenterY { get; set; }

        public double DeltaX { get; set; }

        public double DeltaY { get; set; }

        public double TranslateX { get; set; }

        public double TranslateY { get; set; }

        public PictureModel()
        {
        }
    }
}
