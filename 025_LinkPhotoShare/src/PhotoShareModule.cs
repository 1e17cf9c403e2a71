using System;
using System.ComponentModel.Composition;
using System.Windows;
using Link.Infrastructure.Models;
using Link.Infrastructure.Modules;
using Link.PhotoShare.Models;
using Link.PhotoShare.View;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using UIUtility;
using System.ComponentModel;
using Link.Infrastructure.LinkModels;
using System.IO;
using System.Collections.Generic;

namespace Link.PhotoShare
{
    [ModuleExExport(typeof(PhotoShareModule), typeof(PhotoShareModule))]
    [Export(typeof(ILinkBaseModule))]
    [Export(typeof(PhotoShareModule))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class PhotoShareModule : ILinkBaseModule, IModule
    {
        private PictureView pictureView;
        private Window w;
        List<PhotoModel> imageList = new List<PhotoModel>();

        #region ILinkBaseModule 成员

        public void OnStop(AssistantContext context)
        {
            if (context.IsPhotoShare)
            {
                context.PhotoHandle(false);
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (w != null)
                    {
                        w.Close();
                    }
                }), null);
            }
        }

        #endregion

        public bool PhotoRotate(int rotationAngle)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (pictureView != null)
                {
                    pictureView.PhotoRotate(rotationAngle);
                }
            }), null);

            return true;
        }

        public bool PhotoManipulation(PictureManipulationModel pictureModel)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (pictureView != null)
                {
                    pictureView.DowheelZoom(pictureModel);
                }
            }), null);
            return true;
        }

        public bool PhotoInkDrawMouseMove(InkDrawingModel inkDrawingModel)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (pictureView != null)
                {
                    pictureView.InkDrawMouseMove(inkDrawingModel);
                }
            }), null);
            return true;
        }
        public bool PhotoInkDrawStart(InkDrawingStartModel inkDrawingModel)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (pictureView != null)
                {
                    pictureView.InkDrawStart(inkDrawingModel);
                }
            }), null);
            return true;
        }

        public bool PhotoInkDrawEnd(Guid id)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (pictureView != null)
                {
                    pictureView.InkDrawEnd(id);
                }
            }), null);
            return true;
        }

        public bool PhotoInkDrawPenColor(string color)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (pictureView != null)
                {
                    pictureView.PenColor(color);
                }
            }), null);
            return true;
        }

        public bool PhotoModeSwitch(string mode)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if(pictureView != null)
                {
                    pictureView.ModeSwitch(mode);
                }
            }), null);
            return true;
        }

        public bool OnReceiveCmd(AssistantContext context, BaseCmd cmd)
        {
            bool handle = true;
            int i = 0;

            switch (cmd.Action)
            {
                case "PhotoShare"://点击图片的打开和关闭的命令
                    if (!int.TryParse(cmd.Data.ToString(), out i))
                    {
                        break;
                    }
                    switch (i)
                    {
                        case 0://关闭
                            if (!context.IsPhotoShare)
                            {
                                break;
                            }
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                if (pictureView != null)
                                {
                                    pictureView.ViewModel.ClearPhotoInks();
                                    imageList.Clear();
                                }
                            }), null);
                            OnStop(context);
                            break;
                        case 1://打开
                            if (context.IsPhotoShare)
                            {
                                break;
                            }
                            context.PhotoHandle(true);
                            Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                                if (pictureView != null)
                                {
                                    pictureView.currentHtmlColor = InkDrawColors.InkDrawColors.ColorRed;
                                }
                            }), null);
                            break;
                        default:
                            break;
                    }
                    break;

                case "PhotoRotate"://图片的旋转
                    if (!context.IsPhotoShare || !int.TryParse(cmd.Data.ToString(), out i))
                    {
                        break;
                    }
                    PhotoRotate(i);
                    break;

                case "PhotoManipulation"://图片拖动和放大缩小的操作
                    if (!context.IsPhotoShare)
                    {
                        break;
                    }
                    PictureManipulationModel pictureModel = null;
                    if (cmd.Data != null)
                    {
                        pictureModel = JsonConvert.DeserializeObject<PictureManipulationModel>(cmd.Data.ToString());
                    }

                    PhotoManipulation(pictureModel);

                    break;

                case "PhotoLoad"://图片的加载
                    if (!context.IsPhotoShare)
                    {
                        break;
                    }
                    var fileKey = cmd.Data.ToString();
                    LoadImage(fileKey);                    
                    break;

                case "InkDrawEnd":
                    if (!context.IsPhotoShare || cmd.Data.ToString() == null)
                    {
                        break;
                    }
                    Guid id = new Guid(cmd.Data.ToString());
                    PhotoInkDrawEnd(id);
                    break;

                case "InkDrawStart":
                    if (!context.IsPhotoShare)
                    {
                        break;
                    }
                    InkDrawingStartModel model = null;
                    if (cmd.Data.ToString() == null)
                    {
                        break;
                    }
                    model = JsonConvert.DeserializeObject<InkDrawingStartModel>(cmd.Data.ToString());
                    PhotoInkDrawStart(model);
                    break;

                case "InkDrawMouseMove":
                    if (!context.IsPhotoShare)
                    {
                        break;
                    }
                    InkDrawingModel inkDrawingModel = null;

                    if (cmd.Data != null)
                    {
                        inkDrawingModel = JsonConvert.DeserializeObject<InkDrawingModel>(cmd.Data.ToString());
                    }
                    PhotoInkDrawMouseMove(inkDrawingModel);

                    break;

                case "InkDrawClearAll":
                    if (!context.IsPhotoShare)
                    {
                        break;
                    }
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (pictureView == null)
                        {
                            return;
                        }
                        InkDrawing ink = pictureView.ViewModel.Get(pictureView.ViewModel.Number);
                        if (ink != null)
                        {
                            ink.Clear();
                        }
                    }), null);
                    break;

                case "InkDrawUndo":
                    if (!context.IsPhotoShare)
                    {
                        break;
                    }
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (cmd.Data != null && pictureView != null)
                        {
                            InkDrawingModel drawingModel = JsonConvert.DeserializeObject<InkDrawingModel>(cmd.Data.ToString());
                            InkDrawing ink = pictureView.ViewModel.Get(drawingModel.Number);
                            if (ink != null)
                            {
                                ink.Delete(drawingModel.ID);
                            }
                        }

                    }), null);

                    break;
                
                case "InkDrawPenColor":
                    if (!context.IsPhotoShare || cmd.Data == null)
                    {
                        break;
                    }
                    var color = cmd.Data.ToString();
                    PhotoInkDrawPenColor(color);
                    break;
                    
                case "PhotoModeSwitch":
                    if (!context.IsPhotoShare || cmd.Data == null)
                    {
                        break;
                    }
                    var mode = cmd.Data.ToString();
                    PhotoModeSwitch(mode);
                    break;

                default:
                    handle = false;
                    break;
            }
            return handle;
        }
        private void LoadImage(string fileKey) 
        {
            string fileName = fileKey;
            if (File.Exists(fileName))
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (pictureView == null)
                    {
                        pictureView = ServiceLocator.Current.GetInstance<PictureView>();
                    }

                    if (w == null)
                    {

                        w = new Window();
                        w.Content = pictureView;

                        w.BorderThickness = new System.Windows.Thickness(0);
                        w.Padding = new System.Windows.Thickness(0);

                        w.Icon = WindowFactory.GetAppIcon();
                        w.WindowStyle = WindowStyle.None;
                        w.ResizeMode = ResizeMode.CanResize;
                        w.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                        w.ShowInTaskbar = false;
                        w.ResizeMode = System.Windows.ResizeMode.NoResize;
                        w.Closing += w_Closing;
                        w.Owner = Application.Current.MainWindow;
                    }

                    w.Topmost = true;
                    w.WindowState = WindowState.Maximized;

                    w.Show();

                    PhotoModel model = new PhotoModel();
                    model.Name = fileName;
                    bool isAdd = false;


                    //得到当前图片的序号和数量
                    int number = 0;
                    if (imageList.Count < 1)
                    {
                        imageList.Add(model);
                        number = imageList.Count;
                        pictureView.ViewModel.Init(imageList.Count - 1, imageList.Count);
                    }
                    else
                    {
                        foreach (var img in imageList)
                        {
                            if (img.Name == fileName)
                            {
                                isAdd = true;
                                number = imageList.IndexOf(img) + 1;
                            }
                        }

                        if (!isAdd)
                        {
                            imageList.Add(model);
                            pictureView.ViewModel.Init(imageList.Count - 1, imageList.Count);
                            number = imageList.Count;
                        }
                    }

                    pictureView.InitData(imageList, number);
                    pictureView.ViewModel.SetIndex(number);
                }), null);
            }
        }

        void w_Closing(object sender, CancelEventArgs e)
        {
            w.Content = null;
            w = null;
        }

        public void Initialize()
        {
            //Empty
        }
    }
}
