/*
 * Shows a live camera preview that SDL draws into the native handle of the WinForms panel wfPanel.
 * StartCamera opens CameraReader for the selected device and starts LoopThread with Loop, which
 * fetches frames and hands each one to the UI thread. On the first frame OnReceive creates the SDL
 * window, renderer and texture at the camera's size; every frame then has its chroma planes
 * reordered and is uploaded. The SDL helpers share the native handles under lock(this), and
 * CloseCamera stops the thread, releases the reader and destroys the SDL objects. The mouse
 * handlers provide dragging, maximize toggling and the control popup for the borderless host
 * window.
 */
using FFmpegUtility;
using FFmpegUtility.Shell;
using SDL2;
using System;
using System.ComponentModel.Composition;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Utility.ThreadSupport;

namespace Velrifen.TeacherSimple.RecordScreen.Views
{
    /// <summary>
    /// CameraView.xaml 的交互逻辑
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export]
    public partial class CameraView : UserControl
    {
        CameraReader cameraReader = new CameraReader();
        /// <summary>
        /// Native SDL handles. IntPtr.Zero means not created, and SDL_Display draws nothing while
        /// screen is zero.
        /// </summary>
        IntPtr screen = IntPtr.Zero;
        IntPtr sdlrenderer = IntPtr.Zero;
        IntPtr sdltexture = IntPtr.Zero;
        SDL.SDL_Rect sdlrect;

        LoopThread loopThread = new LoopThread();

        private bool loaded;
        /// <summary>
        /// False until the first frame after a start arrives; OnReceive uses it to set up SDL and
        /// the plane sizes for that camera.
        /// </summary>
        private bool hasGetData = false;
        int yLength = 0;
        int uvLength = 0;

        public CameraView()
        {
            InitializeComponent();
            this.Loaded += CameraView_Loaded;
        }

        /// <summary>
        /// The guard keeps Load and the StateChanged subscription to once, even if the control is
        /// loaded again.
        /// </summary>
        private void CameraView_Loaded(object sender, RoutedEventArgs e)
        {
            if (!loaded)
            {
                loaded = true;
                ViewModel.Load();                
                Window w = Window.GetWindow(this);
                w.StateChanged += W_StateChanged;
            }
        }

        /// <summary>
        /// Closes the control popup whenever the host window is minimized, maximized or restored.
        /// </summary>
        private void W_StateChanged(object sender, EventArgs e)
        {
            if(CameraPopup.IsOpen)
            {
                CameraPopup.IsOpen = false;
            }
        }

        [Import]
        public CameraViewModel ViewModel
        {
            get
            {
                return this.DataContext as CameraViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }

        public void StartCamera()
        {
            // Key 0 is the "None" entry from CameraViewModel.Load. Any other entry is opened by
            // Name, and its frame loop starts only if Init returns 0 and no loop is already
            // running.
            if (ViewModel.SelectCamera != null && ViewModel.SelectCamera.Key != 0)
            {
                if (!loopThread.IsStarted)
                {
                    var ret = cameraReader.Init(ViewModel.SelectCamera.Name);
                    if (ret == 0)
                    {
                        hasGetData = false;
                        // Old SDL objects are destroyed and hasGetData is reset, so the first new
                        // frame rebuilds the texture at the new camera's size.
                        SDL_Release();
                        loopThread.Start(Loop);
                    }
                }
            }
            else
            {
                if (!loopThread.IsStarted)
                {
                    // Choosing "None" tears down the SDL window so the old picture is no longer
                    // shown.
                    SDL_Release();
                }
            }
        }


        public void CloseCamera()
        {
            loopThread.Stop();
            cameraReader.Release();
            SDL_Release();
        }

        /// <summary>
        /// Runs on the loop thread. A null frame is skipped, and the 15 ms sleep spaces out the
        /// reads. BeginInvoke queues display on the UI thread without blocking this thread.
        /// </summary>
        private void Loop()
        {            
            var data = cameraReader.GetData();
            if (data != null)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() => 
                {
                    OnReceive(data);
                }));  
            }           
            System.Threading.Thread.Sleep(15);
        }

        public void OnReceive(byte[] data)
        {
            if (!hasGetData)
            {            
                hasGetData = true;
                SDL_Init(cameraReader.Width, cameraReader.Height, wfPanel.Handle);
                ViewModel.VideoWidth = cameraReader.Width;
                ViewModel.VideoHeight = cameraReader.Height;
                // Sizes for 4:2:0 frames: for 640x480, yLength is 307200 and each chroma plane is
                // 76800 bytes.
                yLength = cameraReader.Width * cameraReader.Height;
                uvLength = cameraReader.Width * cameraReader.Height / 4;
            }

            byte[] IYUV = new byte[data.Length];
            // Copies Y unchanged and swaps the two quarter-size planes, because the texture is
            // YV12, which stores V before U. At 640x480, bytes 384000 onward land at 307200, and
            // bytes 307200 onward land at 384000.
            Buffer.BlockCopy(data, 0, IYUV, 0, yLength);
            Buffer.BlockCopy(data, yLength + uvLength, IYUV, yLength, uvLength);
            Buffer.BlockCopy(data, yLength, IYUV, yLength + uvLength, uvLength);


            // Pinning keeps the array at a fixed address while SDL reads it through ptr; the
            // handle is freed as soon as the frame is uploaded.
            var pinnedBytes = GCHandle.Alloc(IYUV, GCHandleType.Pinned);
            IntPtr ptr = Marshal.UnsafeAddrOfPinnedArrayElement(IYUV, 0);
            SDL_Display(cameraReader.Width, cameraReader.Height, ptr, data.Length, cameraReader.Width);
            pinnedBytes.Free();
        }

        /// <summary>
        /// Changing the selected camera fully releases the current one before opening the new
        /// selection.
        /// </summary>
        private void cmbVideos_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            CloseCamera();
            StartCamera();                        
        }

        private void closeButton_Click(object sender, RoutedEventArgs e)
        {
            Window window = Window.GetWindow(this);
            if(window != null)
            {
                window.Close();
            }
        }

        /// <summary>
        /// After the drag, the popup is closed and reopened, so it is shown again even when it was
        /// already open.
        /// </summary>
        private void mainGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if(e.ButtonState == MouseButtonState.Pressed)
            {
                Window window = Window.GetWindow(this);
                window.DragMove();
            }
            if(CameraPopup.IsOpen)
            {
                CameraPopup.IsOpen = false;
            }            
            CameraPopup.IsOpen = true; 
        }

        private void hideButton_Click(object sender, RoutedEventArgs e)
        {
            CameraPopup.IsOpen = false;
        }

        private void maxOrNormalButton_Click(object sender, RoutedEventArgs e)
        {
            Window window = Window.GetWindow(this);
            if(window.WindowState == WindowState.Maximized)
            {
                window.WindowState = WindowState.Normal;
            }
            else
            {
                window.WindowState = WindowState.Maximized;
            }
        }

        /// <summary>
        /// Called on the UI thread from OnReceive. Any earlier texture, renderer and window are
        /// destroyed, then a new SDL window is wrapped around the panel handle. Returns -1 if SDL
        /// fails to initialize or the window cannot be created, and 0 otherwise.
        /// </summary>
        public int SDL_Init(int width, int height, IntPtr intPtr)
        {
            lock(this)
            {
                if (SDL.SDL_Init(SDL.SDL_INIT_VIDEO) < 0)
                {
                    Console.WriteLine("Could not initialize SDL - {0}\n", SDL.SDL_GetError());
                    return -1;
                }

                if (sdltexture != IntPtr.Zero)
                {
                    SDL.SDL_DestroyTexture(sdltexture);
                }
                if (sdlrenderer != IntPtr.Zero)
                {
                    SDL.SDL_DestroyRenderer(sdlrenderer);
                }
                if (screen != IntPtr.Zero)
                {
                    SDL.SDL_RaiseWindow(screen);
                    SDL.SDL_RestoreWindow(screen);               
                    SDL.SDL_DestroyWindow(screen);
                }

                //创建SDL Window
                screen = SDL.SDL_CreateWindowFrom(intPtr);
                SDL.SDL_ShowWindow(screen);
                SDL.SDL_SetWindowSize(screen, width, height);
                if (screen == IntPtr.Zero)
                {
                    Console.WriteLine("Can't creat a window:{0}\n", SDL.SDL_GetError());
                    return -1;
                }

                //创建Renderer
                sdlrenderer = SDL.SDL_CreateRenderer(screen, -1, SDL.SDL_RendererFlags.SDL_RENDERER_ACCELERATED);

                //创建纹理
                //这里使用的是YUV420格式
                sdltexture = SDL.SDL_CreateTexture(sdlrenderer, SDL.SDL_PIXELFORMAT_YV12, (int)SDL.SDL_TextureAccess.SDL_TEXTUREACCESS_STREAMING, width, height);

                return 0;
            }            
        }

        /// <summary>
        /// pitch is the Y-plane row length in bytes, equal to the width for 8-bit luma. Null source
        /// and destination rects in RenderCopy stretch the whole frame over the whole panel.
        /// </summary>
        public int SDL_Display(int width, int height, IntPtr pixels, int pixelsSize, int pitch)
        {
            lock(this)
            {
                if (screen != IntPtr.Zero)
                {
                    //设置矩形大小
                    sdlrect.x = 0;
                    sdlrect.y = 0;
                    sdlrect.w = width;
                    sdlrect.h = height;

                    //显示图像
                    SDL.SDL_UpdateTexture(sdltexture, ref sdlrect, pixels, pitch);//更新纹理数据
                    SDL.SDL_RenderClear(sdlrenderer);//清理Renderer
                    SDL.SDL_RenderCopy(sdlrenderer, sdltexture, IntPtr.Zero, IntPtr.Zero);//设置给Renderer
                    SDL.SDL_RenderPresent(sdlrenderer);//将Renderer显示出来
                }

                return 0;
            }            
        }

        /// <summary>
        /// Each handle is zeroed after it is destroyed, so repeated calls do nothing and
        /// SDL_Display stops drawing.
        /// </summary>
        public int SDL_Release()
        {
            lock(this)
            {
                //释放内存
                if (sdltexture != IntPtr.Zero)
                {
                    SDL.SDL_DestroyTexture(sdltexture);
                    sdltexture = IntPtr.Zero;
                }
                if (sdlrenderer != IntPtr.Zero)
                {
                    SDL.SDL_DestroyRenderer(sdlrenderer);
                    sdlrenderer = IntPtr.Zero;
                }
                if (screen != IntPtr.Zero)
                {
                    SDL.SDL_RaiseWindow(screen);
                    SDL.SDL_RestoreWindow(screen);                    
                    SDL.SDL_DestroyWindow(screen);

                    screen = IntPtr.Zero;
                }

                return 0;
            }            
        }
        /// <summary>
        /// Panel-relative point where the left button went down; wfPanel_MouseMove moves the window
        /// by the offset from it.
        /// </summary>
        int startX = 0;
        int startY = 0;
        private void wfPanel_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if(e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                // Only the top 50 pixels of the panel act as a drag strip. Pressing at (100,20)
                // and moving to (110,25) shifts the window 10 right and 5 down; because the panel
                // moves with the window, the pointer stays near the start point.
                if (e.Y < 50)
                {                    
                    Window window = Window.GetWindow(this);
                    window.Left = window.Left + (e.X - startX);
                    window.Top = window.Top + (e.Y - startY);
                }
            }            
        }

        private void wfPanel_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                startX = e.X;
                startY = e.Y;
            }
            if (CameraPopup.IsOpen)
            {
                CameraPopup.IsOpen = false;
            }
            CameraPopup.IsOpen = true;
        }

        private void wfPanel_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Double-clicks below the 50-pixel drag strip toggle maximized and normal size.
            if(e.Y > 50)
            {
                Window window = Window.GetWindow(this);
                if (window.WindowState == WindowState.Maximized)
                {
                    window.WindowState = WindowState.Normal;
                }
                else
                {
                    window.WindowState = WindowState.Maximized;
                }
            }
            
        }
    }
}
