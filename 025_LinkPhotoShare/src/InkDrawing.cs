using System;
using System.Collections.Generic;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;

namespace Link.PhotoShare
{
    public class InkDrawing
    {
        private Dictionary<Guid, Stroke> strokes;
        private InkPresenter ink;

        public InkDrawing()
        {
            ink = new InkPresenter();
            strokes = new Dictionary<Guid, Stroke>();
        }
        public InkPresenter Ink
        {
            get
            {
                return ink;
            }
        }

        public bool DrawBegin(Guid id, double x, double y, string htmlColor = InkDrawColors.InkDrawColors.ColorRed,double scale=1,double width=5,double height=5)
        {
            bool res = false;

            if (!strokes.ContainsKey(id))
            {
                StylusPointCollection point = new StylusPointCollection();
                point.Add(PointToStylusPoint(x,y,scale));
                Stroke stroke = new Stroke(point);

                stroke.DrawingAttributes.Color = ColorFromHtml(htmlColor);
                stroke.DrawingAttributes.Height = height;
                stroke.DrawingAttributes.Width = width;
                ink.Strokes.Add(stroke);
                strokes.Add(id, stroke);

                res = true;
            }

            return res;
        }

        public bool Draw(Guid id, double x, double y,double scale=1)
        {
            bool res = false;

            if (strokes.ContainsKey(id))
            {
                strokes[id].StylusPoints.Add(PointToStylusPoint(x, y, scale));
                res = true;
            }

            return res;
        }

        public bool DrawEnd(Guid id)
        {
            bool res = false;

            if (strokes.ContainsKey(id))
            {

                res = true;
            }

            ink.ReleaseMouseCapture();

            return res;
        }
        public void Clear()
        {
            strokes.Clear();
            ink.Strokes.Clear();
        }
        public bool Delete(Guid id)
        {
            bool res = false;

            if (strokes.ContainsKey(id))
            {
                Stroke stroke = strokes[id];

                ink.Strokes.Remove(stroke);
                strokes.Remove(id);

                res = true;
            }

            return res;
        }

        public Guid DeleteByID()
        {
            Guid res = new Guid();

            // Check remaining Strokes
            if (ink.Strokes.Count - 1 >= 0)
            {
                Stroke stroke = ink.Strokes[ink.Strokes.Count-1];
                foreach(var temp in strokes)
                {
                    if (temp.Value == stroke)
                    {
                        res = temp.Key;
                    }
                }

                ink.Strokes.Remove(stroke);
                strokes.Remove(res);               
            }
            
            return res;
        }

        private StylusPoint PointToStylusPoint(double x, double y, double scale)
        {
            return new StylusPoint(x / scale, y / scale);
        }

        private Color ColorFromHtml(String colorName)
        {
            return (Color)System.Windows.Media.ColorConverter.ConvertFromString(colorName);
        }
    }
}
