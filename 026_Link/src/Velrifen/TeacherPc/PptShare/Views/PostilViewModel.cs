/*
 * Keeps one ink drawing per slide page, keyed by page number from 1, and tracks which page's ink
 * is current. Init rebuilds the whole set, and SetIndex switches between existing pages. Both
 * change the current page through protected setters that raise change notifications.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.ViewModel;
using Link.PptShare.Controls;

namespace Velrifen.TeacherPc.PptShare.Views
{
    /// <summary>
    /// 批注的视图模式。
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(PostilViewModel))]
    public class PostilViewModel : NotificationObject
    {
        private Dictionary<int, DuplexInkDrawing> inks = null;
        
        /// <summary>
        /// 初始化一个 <see cref="PostilViewModel"/> 类型的实例。
        /// </summary>
        public PostilViewModel()
        {
            this.inks = new Dictionary<int, DuplexInkDrawing>();
        }

        private DuplexInkDrawing currentInk; //当前批注
        public DuplexInkDrawing CurrentInk
        {
            get { return this.currentInk; }
            protected set { this.currentInk = value; this.RaisePropertyChanged(() => this.CurrentInk); }
        }

        private int currentNumber; //当前批注的序号
        public int CurrentNumber
        {
            get { return this.currentNumber; }
            protected set { this.currentNumber = value; this.RaisePropertyChanged(() => this.CurrentNumber); }
        }

        
        // 根据页序号得到批注
        public DuplexInkDrawing Get(int number)
        {
            // Returns null for a page with no drawing, such as 0 or a number above the count given
            // to Init.
            if ( this.inks.ContainsKey(number) )
                return this.inks[number];
            return null;
        }
        

        // 根据number批注数字初始化
        public void Init(int number, int count)
        {
            // Clearing discards every earlier drawing. For example, Init(3, 5) creates pages 1 to
            // 5 and selects page 3. If number is outside 1 to count, CurrentInk stays null and
            // CurrentNumber keeps its old value.
            this.inks.Clear();
            this.CurrentInk = null;
            for ( int i = 1; i <= count; ++i )
            {
                var ink = new DuplexInkDrawing();
                this.inks.Add(i, ink);
                if ( number == i )
                {
                    this.CurrentInk = ink;
                    this.CurrentNumber = number;
                }
            }
        }

        public void SetIndex(int number)
        {
            // An unknown page number leaves the current page as it was. Reselecting the current
            // page raises no notification.
            if ( this.inks.ContainsKey(number) )
            {
                var ink = this.inks[number];
                if ( this.CurrentInk != ink )
                {
                    this.CurrentInk = ink;
                    this.CurrentNumber = number;
                }
            }
        }


        /// <summary>
        /// The view divides mouse positions by this width and the height below.
        /// </summary>
        private double screenWidth;
        public double ScreenWidth
        {
            get { return this.screenWidth; }
            set { this.screenWidth = value; this.RaisePropertyChanged(() => this.ScreenWidth); }
        }

        private double screenHeight;
        public double ScreenHeight
        {
            get { return this.screenHeight; }
            set { this.screenHeight = value; this.RaisePropertyChanged(() => this.ScreenHeight); }
        }

    }
}
