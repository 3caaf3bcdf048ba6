// A replacement for SdlDotNet (not served by any registry here): the window and its OpenGL context, on Tao.Sdl.
using System;
using SdlDotNet.Core;
using Tao.Sdl;

namespace SdlDotNet.Graphics
{
    /// <summary>
    /// This stub's Surface only records the full-screen flag. SdlDotNet's Surface wraps an SDL
    /// surface that can be drawn on.
    /// </summary>
    public class Surface
    {
        private readonly bool _fullScreen;

        internal Surface(bool fullScreen)
        {
            _fullScreen = fullScreen;
        }

        public bool FullScreen { get { return _fullScreen; } }
    }

    public static class Video
    {
        private static Surface _screen;

        public static string WindowCaption
        {
            set
            {
                Events.Initialise();
                Sdl.SDL_WM_SetCaption(value, value);
            }
        }

        public static Surface Screen { get { return _screen; } }

        public static Surface SetVideoMode(int width, int height, int bpp, bool resizable, bool openGL, bool fullScreen, bool hardwareSurface)
        {
            Events.Initialise();
            int flags = 0;
            if (resizable) flags |= Sdl.SDL_RESIZABLE;
            if (openGL)
            {
                flags |= Sdl.SDL_OPENGL;
                Sdl.SDL_GL_SetAttribute(Sdl.SDL_GL_DOUBLEBUFFER, 1);
            }
            if (fullScreen) flags |= Sdl.SDL_FULLSCREEN;
            if (hardwareSurface) flags |= Sdl.SDL_HWSURFACE;

            if (Sdl.SDL_SetVideoMode(width, height, bpp, flags) == IntPtr.Zero)
                throw new InvalidOperationException("SDL_SetVideoMode failed: " + Sdl.SDL_GetError());
            _screen = new Surface(fullScreen);
            return _screen;
        }

        public static void GLSwapBuffers()
        {
            Sdl.SDL_GL_SwapBuffers();
        }
    }
}
