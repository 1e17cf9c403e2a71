/*
 * Draws raw YV12 frames into a Windows Forms panel through SDL2. The first frame creates the SDL
 * window, renderer and streaming texture at that frame's size. Every frame is then pinned, sized
 * into the view model by its direction and drawn on the panel's thread. The SDL handles are shared
 * fields guarded by one lock, and Release destroys them.
 */
using Link.CameraShare.Models;
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace Link.CameraShare.Views
{
    /// <summary>
    /// Interaction logic for StudentShareView.xaml
    /// </summary>
    [Export(typeof(StudentShareView))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class StudentShareView : UserControl
    {
        /// <summary>
        /// Native SDL handles created by SDL_Init and zeroed by SDL_Release; SDL_Display draws only
        /// while screen is non-zero.
        /// </summary>
        IntPtr screen;
        IntPtr sdlrenderer;
        IntPtr sdltexture;
        SDL2.SDL.SDL_Rect sdlrect;
        /// <summary>
        /// Set before the first Invoke so SDL_Init runs once, with the first frame's size; Release
        /// does not clear it.
        /// </summary>
        bool inited = false;

        public StudentShareView()
        {
            InitializeComponent();
        }

        [Import]
        public StudentShareViewModel ViewModel
        {
            get { return this.DataContext as StudentShareViewModel; }
            set { this.DataContext = value; }
        }

        public void OnReceive(StudentBackwardDataH264 studentBackwardDataH264)
        {
            if (!inited)
            {
                inited = true;
                // Invoke blocks until SDL_Init has run on the panel's thread, so setup finishes
                // before the first frame is drawn.
                wfPanel.Invoke(new Action(() =>
                {
                    SDL_Init(studentBackwardDataH264.Width, studentBackwardDataH264.Height, wfPanel.Handle);
                }));
            }
            wfPanel.Invoke(new Action(() =>
            {
                // The frame array is pinned so SDL can read it through a raw pointer; because
                // Invoke is synchronous, the pin is freed only after drawing ends.
                System.Runtime.InteropServices.GCHandle gch = System.Runtime.InteropServices.GCHandle.Alloc(studentBackwardDataH264.Data, System.Runtime.InteropServices.GCHandleType.Pinned);

                IntPtr pnt = System.Runtime.InteropServices.Marshal.UnsafeAddrOfPinnedArrayElement(studentBackwardDataH264.Data, 0);

                // Direction 1 or 3 gives a quarter turn (true), 5 gives the crop case (null), and
                // any other value draws upright (false).
                bool? rotate = (studentBackwardDataH264.Direction == 1 || studentBackwardDataH264.Direction == 3);
                if (studentBackwardDataH264.Direction == 5)
                {
                    rotate = null;
                }
                if(rotate == false)
                {
                    ViewModel.VideoWidth = studentBackwardDataH264.Width;
                    ViewModel.VideoHeight = studentBackwardDataH264.Height;
                }
                else if(rotate == null)
                {
                    ViewModel.VideoWidth = studentBackwardDataH264.Width;
                    // Keeps the width and inverts the aspect ratio: a 480x640 frame gives 480 /
                    // 640 * 480 = 360, a landscape box.
                    ViewModel.VideoHeight = (int)(((double)studentBackwardDataH264.Width / studentBackwardDataH264.Height) * studentBackwardDataH264.Width);
                }
                else
                {
                    // A quarter turn swaps the reported dimensions, so a 640x480 frame becomes 480
                    // wide and 640 high.
                    ViewModel.VideoWidth = studentBackwardDataH264.Height;
                    ViewModel.VideoHeight = studentBackwardDataH264.Width;
                }

                // The width is passed as the pitch, so each luma row is read as exactly Width
                // bytes.
                SDL_Display(studentBackwardDataH264.Width, studentBackwardDataH264.Height, pnt, studentBackwardDataH264.Data.Length, studentBackwardDataH264.Width, rotate);
                gch.Free();
            }));
        }
        /// <summary>
        /// Teardown runs on the panel's thread, like the drawing.
        /// </summary>
        public void Release()
        {
            wfPanel.Invoke(new Action(() =>
            {
                SDL_Release();
            }));
        }

        private int SDL_Init(int width, int height, IntPtr intPtr)
        {
            // Shares one lock with SDL_Display and SDL_Release so the handles are not used while
            // being replaced.
            lock (this)
            {
                if (SDL2.SDL.SDL_Init(SDL2.SDL.SDL_INIT_VIDEO) < 0)
                {
                    Console.WriteLine("Could not initialize SDL - {0}\n", SDL2.SDL.SDL_GetError());
                    return -1;
                }

                // Any earlier texture, renderer and window are destroyed before new ones are made.
                if (sdltexture != IntPtr.Zero)
                {
                    SDL2.SDL.SDL_DestroyTexture(sdltexture);
                }

                if (sdlrenderer != IntPtr.Zero)
                {
                    SDL2.SDL.SDL_DestroyRenderer(sdlrenderer);
                }

                if (screen != IntPtr.Zero)
                {
                    SDL2.SDL.SDL_RaiseWindow(screen);
                    SDL2.SDL.SDL_RestoreWindow(screen);
                    SDL2.SDL.SDL_DestroyWindow(screen);
                }

                // Wraps the existing panel handle instead of opening a separate window, so SDL
                // renders inside the WPF host.
                screen = SDL2.SDL.SDL_CreateWindowFrom(intPtr);
                SDL2.SDL.SDL_ShowWindow(screen);
                SDL2.SDL.SDL_SetWindowSize(screen, width, height);
                if (screen == IntPtr.Zero)
                {
                    Console.WriteLine("Can't creat a window:{0}\n", SDL2.SDL.SDL_GetError());
                    return -1;
                }

                sdlrenderer = SDL2.SDL.SDL_CreateRenderer(screen, -1, SDL2.SDL.SDL_RendererFlags.SDL_RENDERER_ACCELERATED);

                // Streaming YV12 texture sized to the first frame; SDL_Display makes it again for
                // a frame of another size.
                sdltexture = SDL2.SDL.SDL_CreateTexture(sdlrenderer, SDL2.SDL.SDL_PIXELFORMAT_YV12, (int)SDL2.SDL.SDL_TextureAccess.SDL_TEXTUREACCESS_STREAMING, width, height);

                return 0;
            }
        }

        private int SDL_Display(int width, int height, IntPtr pixels, int pixelsSize, int pitch, bool? rotate)
        {
            lock (this)
            {
                if (screen != IntPtr.Zero)
                {
                    if (width <= 0 || height <= 0 || pitch < width)
                    {
                        return -1;
                    }

                    // YV12 is a full luma plane plus two quarter-size chroma planes rounded up:
                    // for 640x480, 640*480 + 2*320*240 = 460800 bytes.
                    long requiredSize = (long)pitch * height + 2L * ((pitch + 1) / 2) * ((height + 1) / 2);
                    if (pixelsSize < requiredSize)
                    {
                        return -1;
                    }

                    // The texture is made again whenever a frame's size differs from its own.
                    uint texFormat;
                    int texAccess, texWidth, texHeight;
                    if (SDL2.SDL.SDL_QueryTexture(sdltexture, out texFormat, out texAccess, out texWidth, out texHeight) != 0 || texWidth != width || texHeight != height)
                    {
                        if (sdltexture != IntPtr.Zero)
                        {
                            SDL2.SDL.SDL_DestroyTexture(sdltexture);
                        }
                        sdltexture = SDL2.SDL.SDL_CreateTexture(sdlrenderer, SDL2.SDL.SDL_PIXELFORMAT_YV12, (int)SDL2.SDL.SDL_TextureAccess.SDL_TEXTUREACCESS_STREAMING, width, height);
                    }

                    sdlrect.x = 0;
                    sdlrect.y = 0;
                    sdlrect.w = width;
                    sdlrect.h = height;

                    // Copies the frame into the texture, then clears the target so nothing from
                    // the previous frame shows around the new copy.
                    SDL2.SDL.SDL_UpdateTexture(sdltexture, ref sdlrect, pixels, pitch);
                    SDL2.SDL.SDL_RenderClear(sdlrenderer);

                    if (rotate == false)
                    {
                        // Null rectangles stretch the whole texture over the whole panel.
                        SDL2.SDL.SDL_RenderCopy(sdlrenderer, sdltexture, IntPtr.Zero, IntPtr.Zero);
                    }
                    else if(rotate == true)
                    {
                        var point = new SDL2.SDL.SDL_Point();
                        // The turn is 90 degrees clockwise about a point at half the panel width
                        // on both axes.
                        point.y = wfPanel.Width / 2;
                        point.x = wfPanel.Width / 2;
                        SDL2.SDL.SDL_Rect rectSrc = new SDL2.SDL.SDL_Rect();
                        rectSrc.x = 0;
                        rectSrc.y = 0;
                        rectSrc.h = height;
                        rectSrc.w = width;
                        SDL2.SDL.SDL_Rect rectTarg = new SDL2.SDL.SDL_Rect();
                        rectTarg.y = 0;
                        rectTarg.x = 0;
                        // The target's width and height are the panel's height and width, swapped
                        // so the turned picture spans the panel.
                        rectTarg.h = wfPanel.Width;
                        rectTarg.w = wfPanel.Height;
                        SDL2.SDL.SDL_RenderCopyEx(sdlrenderer, sdltexture, ref rectSrc, ref rectTarg, 90, ref point, SDL2.SDL.SDL_RendererFlip.SDL_FLIP_NONE);
                    }
                    else
                    {
                        var newHeight = wfPanel.Height;
                        SDL2.SDL.SDL_Rect rectSrc = new SDL2.SDL.SDL_Rect();
                        rectSrc.x = 0;
                        // Takes a band of panel height from the vertical middle: with a 640-high
                        // frame and a 360-high panel, rows 140 to 499 are shown.
                        rectSrc.y = (height - newHeight) / 2;
                        rectSrc.h = newHeight;
                        rectSrc.w = width;
                        SDL2.SDL.SDL_Rect rectTarg = new SDL2.SDL.SDL_Rect();
                        rectTarg.y = 0;
                        rectTarg.x = 0;
                        rectTarg.h = wfPanel.Height;
                        rectTarg.w = wfPanel.Width;
                        SDL2.SDL.SDL_RenderCopyEx(sdlrenderer, sdltexture, ref rectSrc, ref rectTarg, 0, IntPtr.Zero, SDL2.SDL.SDL_RendererFlip.SDL_FLIP_NONE);
                    }

                    SDL2.SDL.SDL_RenderPresent(sdlrenderer);
                }

                return 0;
            }
        }
        private int SDL_Release()
        {
            lock (this)
            {
                // Destroys texture, renderer and window in reverse order of creation and zeroes
                // each handle, so a repeated call does nothing more.
                if (sdltexture != IntPtr.Zero)
                {
                    SDL2.SDL.SDL_DestroyTexture(sdltexture);
                    sdltexture = IntPtr.Zero;
                }

                if (sdlrenderer != IntPtr.Zero)
                {
                    SDL2.SDL.SDL_DestroyRenderer(sdlrenderer);
                    sdlrenderer = IntPtr.Zero;
                }

                if (screen != IntPtr.Zero)
                {
                    SDL2.SDL.SDL_RaiseWindow(screen);
                    SDL2.SDL.SDL_RestoreWindow(screen);
                    SDL2.SDL.SDL_DestroyWindow(screen);
                    screen = IntPtr.Zero;
                }
                return 0;
            }
        }
    }
}
