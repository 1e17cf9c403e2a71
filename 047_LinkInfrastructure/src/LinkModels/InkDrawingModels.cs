using System;

namespace Link.Infrastructure.LinkModels
{
    /// <summary>
    /// 命令InkDrawStart的数据:笔迹ID,图片序号(从1开始),起点(图片宽高的比例0..1)
    /// </summary>
    public class InkDrawingStartModel
    {
        public Guid ID { get; set; }

        public int Number { get; set; }

        public double TranslateX { get; set; }

        public double TranslateY { get; set; }
    }

    /// <summary>
    /// 命令InkDrawMouseMove/InkDrawUndo的数据:笔迹ID,图片序号,点(图片宽高的比例0..1)
    /// </summary>
    public class InkDrawingModel
    {
        public Guid ID { get; set; }

        public int Number { get; set; }

        public double TranslateX { get; set; }

        public double TranslateY { get; set; }
    }

    /// <summary>
    /// PC发给手机的PptInkDrawBegin数据(坐标为屏幕宽高的比例)
    /// </summary>
    public class PptInkDrawingBeginModel
    {
        public string Color { get; set; }

        public Guid ID { get; set; }

        public int Number { get; set; }

        public double TranslateX { get; set; }

        public double TranslateY { get; set; }
    }

    /// <summary>
    /// PC发给手机的PptInkDraw数据
    /// </summary>
    public class PptInkDrawingModel
    {
        public Guid ID { get; set; }

        public int Number { get; set; }

        public double TranslateX { get; set; }

        public double TranslateY { get; set; }
    }
}
