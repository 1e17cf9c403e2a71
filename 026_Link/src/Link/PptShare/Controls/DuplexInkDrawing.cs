/*
 * Keeps freehand ink strokes that are built through begin, point and end calls keyed by a Guid, so
 * several strokes can grow at once and each can be found again by its id. DrawBegin creates a
 * stroke and stores it both in the InkPresenter, which displays it, and in the id dictionary. Draw
 * appends points to that stroke, while Delete and Clear remove entries from both collections
 * together. Every incoming coordinate is divided by a scale before it is stored.
 */
using System;
using System.Collections.Generic;
using System.Windows.Ink;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Link.PptShare.Controls
{
    public class DuplexInkDrawing
    {
        /// <summary>
        /// 当前画的所有笔画
        /// </summary>
        private Dictionary<Guid, Stroke> strokes;

        /// <summary>
        /// 画笔对象
        /// </summary>
        private System.Windows.Controls.InkPresenter ink;

        public DuplexInkDrawing()
        {
            ink = new InkPresenter();
            strokes = new Dictionary<Guid, Stroke>();
        }

        /// <summary>
        /// 画笔对象
        /// </summary>
        public System.Windows.Controls.InkPresenter Ink
        {
            get { return ink; }
        }

        /// <summary>
        /// 开始一条笔画
        /// </summary>
        /// <param name="id">序列ID</param>
        /// <param name="x">X坐标</param>
        /// <param name="y">Y坐标</param>
        /// <returns>该方法执行结果</returns>
        public bool DrawBegin(Guid id,double x,double y, string htmlColor= "#ffec3838",double scale=1, double width=5, double height=5)
        {
            bool result = false;
            // A repeated id is refused and returns false, so an existing stroke is never replaced
            // or shown twice.
            if (!strokes.ContainsKey(id))
            {
                StylusPointCollection stylusPointCollection = new StylusPointCollection();
                // A Stroke cannot be built from an empty point collection, so the start point is
                // added first.
                stylusPointCollection.Add(PointToStylusPoint(x, y,scale));
                Stroke stroke = new Stroke(stylusPointCollection);
                stroke.DrawingAttributes.Color = ColorFromHtml(htmlColor);
                stroke.DrawingAttributes.Height = height;
                stroke.DrawingAttributes.Width = width;
                // Adding the stroke to the presenter's collection makes it visible. The dictionary
                // entry below lets later Draw and Delete calls reach the same object.
                ink.Strokes.Add(stroke);
                strokes.Add(id, stroke);
                result = true;
            }

            return result;
        }

        /// <summary>
        /// 在当前笔画记录点
        /// </summary>
        /// <param name="id">序列ID</param>
        /// <param name="x">X坐标</param>
        /// <param name="y">Y坐标</param>
        /// <returns>该方法执行结果</returns>
        public bool Draw(Guid id, double x, double y,double scale=1)
        {
            bool result = false;
            if (strokes.ContainsKey(id))
            {
                // Appending to the stroke's own point collection extends the visible line. Points
                // for an unknown id are dropped and the method returns false.
                strokes[id].StylusPoints.Add(PointToStylusPoint(x, y,scale));
                result = true;
            }
            return result;
        }

        /// <summary>
        /// 当前笔画已经完成
        /// </summary>
        /// <param name="id">序列ID</param>
        /// <returns>该方法执行结果</returns>
        public bool DrawEnd(Guid id)
        {
            bool result = false;
            // This only reports whether the id is known. The stroke stays in both collections, and
            // Draw can still add points to it.
            if (strokes.ContainsKey(id))
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// 清除屏幕内容
        /// </summary>
        public void Clear()
        {
            strokes.Clear();
            ink.Strokes.Clear();
        }

        /// <summary>
        ///  删除一条特定的笔画
        /// </summary>
        /// <param name="id">序列ID</param>
        /// <returns>该方法执行结果</returns>
        public bool Delete(Guid id)
        {
            bool result = false;
            if (strokes.ContainsKey(id))
            {
                Stroke caret = strokes[id];
                // The stroke is removed from the presenter and the dictionary together, so the two
                // collections stay in step.
                ink.Strokes.Remove(caret);
                strokes.Remove(id);
                result = true;
            }
            return result;
        }

        /// <summary>
        /// 将屏幕坐标转换为笔尖坐标
        /// </summary>
        /// <param name="x">X坐标</param>
        /// <param name="y">Y坐标</param>
        /// <param name="scale">缩放参数</param>
        /// <returns>笔尖坐标</returns>
        private StylusPoint PointToStylusPoint(double x, double y, double scale)
        {
            // Maps incoming coordinates back to unscaled ones: x 300 and y 150 with scale 1.5 give
            // the point (200, 100).
            return new StylusPoint(x/scale, y/scale);
        }

        /// <summary>
        /// 从字符串格式的颜色转换为Color类型的颜色
        /// </summary>
        /// <param name="colorName">颜色名</param>
        /// <returns>颜色值</returns>
        private Color ColorFromHtml(string colorName)
        {
            // Accepts any string that WPF's ColorConverter parses, such as #AARRGGBB hex or a
            // named color. A string it cannot parse throws.
            return (Color)ColorConverter.ConvertFromString(colorName);
        }

    }
}
