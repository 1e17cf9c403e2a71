// Plain stand-in for the SDL2-CS binding's SDL2.SDL (SDL 2 video: windows, renderers, textures).
// It draws nothing: SDL_Init succeeds, no window, renderer or texture is made (IntPtr.Zero), and the
// other calls do nothing. Only the members 015 CameraView, 018 SDLRender and 023 StudentShareView call.
using System;

namespace SDL2
{
    public static class SDL
    {
        public const uint SDL_INIT_VIDEO = 0x00000020;

        // FOURCC 'Y','V','1','2'
        public static readonly uint SDL_PIXELFORMAT_YV12 = 0x32315659;

        [Flags]
        public enum SDL_RendererFlags : uint
        {
            SDL_RENDERER_ACCELERATED = 0x00000002
        }

        public enum SDL_TextureAccess
        {
            SDL_TEXTUREACCESS_STREAMING = 1
        }

        public enum SDL_RendererFlip
        {
            SDL_FLIP_NONE = 0
        }

        public struct SDL_Rect
        {
            public int x;
            public int y;
            public int w;
            public int h;
        }

        public struct SDL_Point
        {
            public int x;
            public int y;
        }

        public static int SDL_Init(uint flags)
        {
            return 0;
        }

        public static string SDL_GetError()
        {
            return string.Empty;
        }

        public static IntPtr SDL_CreateWindowFrom(IntPtr data)
        {
            return IntPtr.Zero;
        }

        public static void SDL_ShowWindow(IntPtr window)
        {
        }

        public static void SDL_SetWindowSize(IntPtr window, int w, int h)
        {
        }

        public static void SDL_RaiseWindow(IntPtr window)
        {
        }

        public static void SDL_RestoreWindow(IntPtr window)
        {
        }

        public static void SDL_DestroyWindow(IntPtr window)
        {
        }

        public static IntPtr SDL_CreateRenderer(IntPtr window, int index, SDL_RendererFlags flags)
        {
            return IntPtr.Zero;
        }

        public static void SDL_DestroyRenderer(IntPtr renderer)
        {
        }

        public static IntPtr SDL_CreateTexture(IntPtr renderer, uint format, int access, int w, int h)
        {
            return IntPtr.Zero;
        }

        public static int SDL_QueryTexture(IntPtr texture, out uint format, out int access, out int w, out int h)
        {
            format = 0;
            access = 0;
            w = 0;
            h = 0;
            return texture == IntPtr.Zero ? -1 : 0;
        }

        public static void SDL_DestroyTexture(IntPtr texture)
        {
        }

        public static int SDL_UpdateTexture(IntPtr texture, ref SDL_Rect rect, IntPtr pixels, int pitch)
        {
            return 0;
        }

        public static int SDL_RenderClear(IntPtr renderer)
        {
            return 0;
        }

        public static int SDL_RenderCopy(IntPtr renderer, IntPtr texture, IntPtr srcrect, IntPtr dstrect)
        {
            return 0;
        }

        public static int SDL_RenderCopyEx(IntPtr renderer, IntPtr texture, ref SDL_Rect srcrect, ref SDL_Rect dstrect, double angle, ref SDL_Point center, SDL_RendererFlip flip)
        {
            return 0;
        }

        public static int SDL_RenderCopyEx(IntPtr renderer, IntPtr texture, ref SDL_Rect srcrect, ref SDL_Rect dstrect, double angle, IntPtr center, SDL_RendererFlip flip)
        {
            return 0;
        }

        public static void SDL_RenderPresent(IntPtr renderer)
        {
        }
    }
}
