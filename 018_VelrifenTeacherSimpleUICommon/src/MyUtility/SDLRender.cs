/*
 * Draws decoded video frames into a Windows Forms control through SDL2. Initialize registers two
 * callbacks on an IMemoryRendererEx source, and Start fixes the frame size and plane lengths. On
 * its first call, the source's format-setup callback creates the SDL window, renderer and texture
 * on the control's thread. Each frame callback repacks the three planes and presents them there.
 * Stop tears the SDL objects down and clears the loaded flag so the next format setup creates them
 * again. Start must run before format setup because the size it stores feeds both the returned
 * format and the texture.
 */
using Declarations;
using FFmpegUtility.Shell;
using SDL2;
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Velrifen.TeacherSimple.UICommon.MyUtility
{
    public class SDLRender
    {
        /// <summary>
        /// Native SDL handles, where zero means not created. SDL_Init replaces all three together
        /// and SDL_Release clears them.
        /// </summary>
        private IntPtr screen = IntPtr.Zero;
        private IntPtr sdlrenderer = IntPtr.Zero;
        private IntPtr sdltexture = IntPtr.Zero;
        private SDL.SDL_Rect sdlrect;
        private int m_Width;
        private int m_Height;

        private IMemoryRendererEx m_source;
        private int yLength;
        private int uLength;
        private int vLength;

        private Control renderControl;
        private bool loaded = false;

        public SDLRender(Control _renderControl)
        {
            this.renderControl = _renderControl;
        }


        public void Initialize(IMemoryRendererEx renderer)
        {
            m_source = renderer;
            m_source.SetFormatSetupCallback(OnFormatSetup);
            m_source.SetCallback(OnNewFrame);
        }

        public void Start(int width, int height)
        {
            int w = width;
            int h = height;
            // ImageSwscale may adjust the requested size through its ref parameters. The adjusted
            // values are the ones used from here on.
            ImageSwscale.OutPutRect(ref w, ref h, 1);
            width = w;
            height = h;
            // I420 sizes are one full-size luma plane and two quarter-size chroma planes. For
            // 640x480 that is 307200 + 76800 + 76800 = 460800 bytes.
            yLength = width * height;
            uLength = (width * height) / 4;
            vLength = (width * height) / 4;
            m_Width = width;
            m_Height = height;
        }
        public void Stop()
        {
            if (loaded)
            {
                loaded = false;
                SDL_Release();
            }
        }


        private BitmapFormat OnFormatSetup(BitmapFormat format)
        {
            if (!loaded)
            {
                loaded = true;
                // Invoke runs SDL setup on the thread that owns the control, since the SDL window
                // is made from the control's handle.
                renderControl.Invoke(new Action(() =>
                    {
                        SDL_Init(m_Width, m_Height, (IntPtr)renderControl.Handle);
                    }));
            }
            // Asks the source for I420 at the size from Start, which matches the plane lengths
            // used in OnNewFrame.
            return new BitmapFormat(m_Width, m_Height, ChromaType.I420);
        }

        private void OnNewFrame(PlanarFrame frame)
        {
            byte[] buffer = new byte[this.yLength + this.uLength + this.vLength];
            byte[] yPlane = new byte[this.yLength];
            byte[] uPlane = new byte[this.uLength];
            byte[] vPlane = new byte[this.vLength];

            // Exactly the computed lengths are copied from each plane pointer.
            Marshal.Copy(frame.Planes[0], yPlane, 0, yPlane.Length);
            Marshal.Copy(frame.Planes[1], uPlane, 0, uPlane.Length);
            Marshal.Copy(frame.Planes[2], vPlane, 0, vPlane.Length);

            Buffer.BlockCopy(yPlane, 0, buffer, 0, yPlane.Length);
            // Planes are laid out Y, V, U, the order the YV12 texture created in SDL_Init expects.
            Buffer.BlockCopy(vPlane, 0, buffer, yPlane.Length, vPlane.Length);
            Buffer.BlockCopy(uPlane, 0, buffer, yPlane.Length + vPlane.Length, uPlane.Length);
            renderControl.Invoke(new Action(() =>
                {
                    // The buffer is pinned only during the draw so its address stays fixed while
                    // SDL reads it. The pitch is m_Width, the luma row length in bytes.
                    GCHandle handle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
                    IntPtr bufferAddress = Marshal.UnsafeAddrOfPinnedArrayElement(buffer, 0);
                    SDL_Display(m_Width, m_Height, bufferAddress, buffer.Length, m_Width);
                    handle.Free();
                }));
        }

        #region 内部方法

        int SDL_Init(int width, int height, IntPtr intPtr)
        {

            lock (this)
            {
                if (SDL.SDL_Init(SDL.SDL_INIT_VIDEO) < 0)
                {
                    Console.WriteLine("Could not initialize SDL - {0}\n", SDL.SDL_GetError());
                    return -1;
                }
                // Any earlier texture, renderer and window are destroyed before new ones are made
                // from the handle, so a repeated init does not stack SDL objects.
                if (this.sdltexture != IntPtr.Zero)
                {
                    SDL.SDL_DestroyTexture(this.sdltexture);
                }
                if (this.sdlrenderer != IntPtr.Zero)
                {
                    SDL.SDL_DestroyRenderer(this.sdlrenderer);
                }
                if (this.screen != IntPtr.Zero)
                {
                    SDL.SDL_RaiseWindow(this.screen);
                    SDL.SDL_RestoreWindow(this.screen);
                    SDL.SDL_DestroyWindow(this.screen);
                }
                // SDL_CreateWindowFrom wraps the existing control window instead of opening a new
                // one.
                this.screen = SDL.SDL_CreateWindowFrom(intPtr);
                SDL.SDL_ShowWindow(screen);
                SDL.SDL_SetWindowSize(screen, width, height);
                if (this.screen == IntPtr.Zero)
                {
                    Console.WriteLine("Can't creat a window:{0}\n", SDL.SDL_GetError());
                    return -1;
                }
                this.sdlrenderer = SDL.SDL_CreateRenderer(this.screen, -1, SDL.SDL_RendererFlags.SDL_RENDERER_ACCELERATED);
                // A streaming texture is one meant to be rewritten every frame.
                this.sdltexture = SDL.SDL_CreateTexture(sdlrenderer, SDL.SDL_PIXELFORMAT_YV12, (int)SDL.SDL_TextureAccess.SDL_TEXTUREACCESS_STREAMING, width, height);
                return 0;
            }

        }

        int SDL_Display(int width, int height, IntPtr pixels, int pixelsSize, int pitch)
        {
            lock (this)
            {
                // Frames that arrive before init or after release are dropped.
                if (this.screen != IntPtr.Zero)
                {
                    this.sdlrect.x = 0;
                    this.sdlrect.y = 0;
                    this.sdlrect.w = width;
                    this.sdlrect.h = height;
                    SDL.SDL_UpdateTexture(this.sdltexture, ref this.sdlrect, pixels, pitch);
                    SDL.SDL_RenderClear(this.sdlrenderer);
                    // Null source and target rectangles stretch the whole texture over the whole
                    // render target.
                    SDL.SDL_RenderCopy(this.sdlrenderer, this.sdltexture, IntPtr.Zero, IntPtr.Zero);
                    SDL.SDL_RenderPresent(this.sdlrenderer);
                }
                return 0;
            }
        }

        int SDL_Release()
        {
            lock (this)
            {
                // Objects are destroyed in reverse order of creation and their handles zeroed, so
                // a second call does nothing.
                if (this.sdltexture != IntPtr.Zero)
                {
                    SDL.SDL_DestroyTexture(this.sdltexture);
                    this.sdltexture = IntPtr.Zero;
                }
                if (this.sdlrenderer != IntPtr.Zero)
                {
                    SDL.SDL_DestroyRenderer(this.sdlrenderer);
                    this.sdlrenderer = IntPtr.Zero;
                }
                if (this.screen != IntPtr.Zero)
                {
                    SDL.SDL_RaiseWindow(this.screen);
                    SDL.SDL_RestoreWindow(this.screen);
                    SDL.SDL_DestroyWindow(this.screen);
                    this.screen = IntPtr.Zero;
                }
                return 0;
            }

        }
        #endregion
    }
}
