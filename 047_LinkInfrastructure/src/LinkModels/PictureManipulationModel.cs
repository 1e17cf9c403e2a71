namespace Link.Infrastructure.LinkModels
{
    /// <summary>
    /// 命令PhotoManipulation的数据:缩放(DeltaX/DeltaY,0 = 不缩放,&gt;0 放大,&lt;0 缩小)和平移(TranslateX/TranslateY,像素)
    /// </summary>
    public class PictureManipulationModel
    {
        public double CenterX { get; set; }

        public double CenterY { get; set; }

        public double DeltaX { get; set; }

        public double DeltaY { get; set; }

        public double TranslateX { get; set; }

        public double TranslateY { get; set; }
    }
}
