// A replacement for SdlDotNet (not served by any registry here): the event loop, on Tao.Sdl.
using System;
using System.Drawing;
using Tao.Sdl;
using SdlDotNet.Input;

namespace SdlDotNet.Core
{
    /// <summary>
    /// This stub's tick carries only SecondsElapsed. SdlDotNet's TickEventArgs also gives the frame
    /// rate and the raw tick counts.
    /// </summary>
    public class TickEventArgs : EventArgs
    {
        private readonly float _secondsElapsed;

        public TickEventArgs(float secondsElapsed)
        {
            _secondsElapsed = secondsElapsed;
        }

        public float SecondsElapsed { get { return _secondsElapsed; } }
    }

    public class QuitEventArgs : EventArgs
    {
    }

    public static class Events
    {
        /// <summary>
        /// The frame pace is fixed here at about 60 frames a second. In SdlDotNet, Events.Fps sets
        /// it.
        /// </summary>
        private const int FrameMilliseconds = 16;
        private static volatile bool _quit;

        public static event EventHandler<KeyboardEventArgs> KeyboardDown;
        public static event EventHandler<KeyboardEventArgs> KeyboardUp;
        public static event EventHandler<JoystickAxisEventArgs> JoystickAxisMotion;
        public static event EventHandler<JoystickButtonEventArgs> JoystickButtonDown;
        public static event EventHandler<JoystickButtonEventArgs> JoystickButtonUp;
        public static event EventHandler<MouseButtonEventArgs> MouseButtonDown;
        public static event EventHandler<MouseButtonEventArgs> MouseButtonUp;
        public static event EventHandler<MouseMotionEventArgs> MouseMotion;
        public static event EventHandler<QuitEventArgs> Quit;
        public static event EventHandler<TickEventArgs> Tick;

        /// <summary>
        /// Makes sure SDL's video, timer and joystick parts are up; safe to call more than once.
        /// </summary>
        internal static void Initialise()
        {
            int parts = Sdl.SDL_INIT_VIDEO | Sdl.SDL_INIT_TIMER | Sdl.SDL_INIT_JOYSTICK;
            if ((Sdl.SDL_WasInit(parts) & parts) != parts && Sdl.SDL_InitSubSystem(parts) != 0)
                throw new InvalidOperationException("SDL_Init failed: " + Sdl.SDL_GetError());
        }

        /// <summary>
        /// Pumps SDL's events into the events above and raises Tick once a frame, until
        /// QuitApplication is called; then shuts SDL down.
        /// </summary>
        public static void Run()
        {
            Initialise();
            _quit = false;
            int last = Sdl.SDL_GetTicks();
            while (!_quit)
            {
                Sdl.SDL_Event e;
                while (!_quit && Sdl.SDL_PollEvent(out e) != 0)
                    Dispatch(e);
                if (_quit)
                    break;

                SdlDotNet.Audio.MusicPlayer.Update();
                int now = Sdl.SDL_GetTicks();
                if (Tick != null)
                    Tick(null, new TickEventArgs((now - last) / 1000f));
                last = now;

                int spent = Sdl.SDL_GetTicks() - now;
                if (spent < FrameMilliseconds)
                    Sdl.SDL_Delay(FrameMilliseconds - spent);
            }
            // The loop's end closes SDL: the mixer, the audio, the window and its GL context.
            SdlDotNet.Audio.AudioDevice.Close();
            Sdl.SDL_Quit();
        }

        public static void QuitApplication()
        {
            _quit = true;
        }

        private static void Dispatch(Sdl.SDL_Event e)
        {
            // Only these event types are passed on in this stub. SdlDotNet also raises events such
            // as window resize and focus change, which are dropped here.
            switch (e.type)
            {
                case Sdl.SDL_KEYDOWN:
                    Raise(KeyboardDown, new KeyboardEventArgs((Key)e.key.keysym.sym));
                    break;
                case Sdl.SDL_KEYUP:
                    Raise(KeyboardUp, new KeyboardEventArgs((Key)e.key.keysym.sym));
                    break;
                case Sdl.SDL_MOUSEMOTION:
                    Raise(MouseMotion, new MouseMotionEventArgs(new Point(e.motion.x, e.motion.y)));
                    break;
                case Sdl.SDL_MOUSEBUTTONDOWN:
                    Raise(MouseButtonDown, new MouseButtonEventArgs((MouseButton)e.button.button));
                    break;
                case Sdl.SDL_MOUSEBUTTONUP:
                    Raise(MouseButtonUp, new MouseButtonEventArgs((MouseButton)e.button.button));
                    break;
                case Sdl.SDL_JOYBUTTONDOWN:
                    Raise(JoystickButtonDown, new JoystickButtonEventArgs(e.jbutton.button));
                    break;
                case Sdl.SDL_JOYBUTTONUP:
                    Raise(JoystickButtonUp, new JoystickButtonEventArgs(e.jbutton.button));
                    break;
                case Sdl.SDL_JOYAXISMOTION:
                    Raise(JoystickAxisMotion, new JoystickAxisEventArgs());
                    break;
                case Sdl.SDL_QUIT:
                    Raise(Quit, new QuitEventArgs());
                    break;
            }
        }

        private static void Raise<T>(EventHandler<T> handler, T args) where T : EventArgs
        {
            if (handler != null)
                handler(null, args);
        }
    }
}
