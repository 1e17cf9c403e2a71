/*
 * Lets a user draw annotation strokes on a shared slide with the mouse and sends each stroke to a
 * remote side as JSON commands. A left-button press starts a stroke with a new Guid and begins it
 * on the view model's current ink. Moves extend that stroke while the Guid is set, and release
 * ends it. Each accepted point is sent as a fraction of the view model's screen size, tagged with
 * the current page number.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Link.Infrastructure;
using Link.Infrastructure.LinkModels;
using Link.Infrastructure.Modules;
using Link.Infrastructure.Models;
using Link.PptShare.Controls;
using Microsoft.Practices.Prism.ViewModel;
using Newtonsoft.Json;
using Utility;

namespace Velrifen.TeacherPc.PptShare.Views
{
    /// <summary>
    ///  批注视图
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(PostilView))]
    public partial class PostilView : UserControl
    {
        /// <summary>
        /// Optional import, so composition does not fail when no part exports this module.
        /// </summary>
        [Import(AllowDefault = true, AllowRecomposition = true)]
        private IAssistantKernelModule assistantKernelModule = null;

        /// <summary>
        /// 是否允许批注, 如果允许才能调用批注工具来批注
        /// </summary>
        public bool AllowPostil
        {
            get { return (bool)GetValue(AllowPostilProperty); }
            set { SetValue(AllowPostilProperty, value); }
        }

        public static readonly DependencyProperty AllowPostilProperty =
            DependencyProperty.Register("AllowPostil", typeof(bool), typeof(PostilView),
            new PropertyMetadata(false));

        /// <summary>
        /// 初始化一个 <see cref="PostilView"/> 类型的实例。
        /// </summary>
        public PostilView()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Composition injects the view model here, which makes it the DataContext. The getter
        /// returns null if the DataContext holds another type.
        /// </summary>
        [Import]
        public PostilViewModel ViewModel
        {
            get { return this.DataContext as PostilViewModel; }
            set { this.DataContext = value; }
        }

        /// <summary>
        /// Guid.Empty means no stroke is in progress, which is what the move handler checks.
        /// </summary>
        private Guid id = Guid.Empty;
        private string currentHtmlColor = "#ffec3838";

        /// <summary>
        /// 设置批注所用的颜色
        /// </summary>
        public void SetColor(string htmlColor)
        {
            // Parsing validates the string. If it does not parse, the stored color stays unchanged
            // and the error is rethrown as MsgException.
            try
            {
                var color = (Color)ColorConverter.ConvertFromString(htmlColor);
                currentHtmlColor = htmlColor;
            }
            catch ( Exception e )
            {
                throw new MsgException(e.Message);
            }
        }


        // 响应鼠标左下键按下
        private void inkContentControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            id = Guid.NewGuid();
            // Capture keeps move and release events coming to this control even when the pointer
            // leaves it.
            Mouse.Capture(sender as IInputElement);
            var p = e.GetPosition(inkContentControl);
            if ( ViewModel.CurrentInk.DrawBegin(id,p.X,p.Y,currentHtmlColor,1.0,5,5) )
            {
                var cmdData = new PptInkDrawingBeginModel();
                cmdData.Color = currentHtmlColor;
                cmdData.ID = id;
                cmdData.Number = ViewModel.CurrentNumber;
                // For example, X 480 on a 960-wide screen is sent as 0.5, so the receiver can
                // scale the point to its own size.
                cmdData.TranslateX = p.X / ViewModel.ScreenWidth;
                cmdData.TranslateY = p.Y / ViewModel.ScreenHeight;
                var cmd = new BaseCmd() { Action="PptInkDrawBegin", Data = cmdData };
                assistantKernelModule.SendCmd(JsonConvert.SerializeObject(cmd));
            }
        }


        // 响应鼠标左键抬起
        private void inkContentControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Clearing the ID stops the move handler from extending the stroke.
            id = Guid.Empty;
            Mouse.Capture(null);
        }


        // 鼠标移动
        private void inkContentControl_MouseMove(object sender, MouseEventArgs e)
        {
            if (this.id != Guid.Empty)
            { 
                var p = e.GetPosition(inkContentControl);
                // The ID stays set even when DrawBegin returned false, but a point is sent only
                // when Draw returns true.
                if ( ViewModel.CurrentInk.Draw(id,p.X,p.Y,1.0) )
                {
                    var cmdData = new PptInkDrawingModel();
                    cmdData.ID = id;
                    cmdData.Number = ViewModel.CurrentNumber;
                    cmdData.TranslateX =  p.X / ViewModel.ScreenWidth;
                    cmdData.TranslateY =  p.Y / ViewModel.ScreenHeight;
                    var cmd = new BaseCmd() { Action="PptInkDraw", Data = cmdData };
                    assistantKernelModule.SendCmd(JsonConvert.SerializeObject(cmd));
                }
            }
        }
    }
}
