// A replacement for SdlDotNet (not served by any registry here): keyboard, mouse and joystick, on Tao.Sdl.
using System;
using System.Drawing;
using SdlDotNet.Core;
using Tao.Sdl;

namespace SdlDotNet.Input
{
    /// <summary>
    /// SDL 1.2 key symbols; any SDLK number can be cast to Key.
    /// </summary>
    public enum Key
    {
        /// <summary>
        /// Only F1 is named in this stub, unlike SdlDotNet's Key enum, which names every key. Other
        /// keys appear as cast numbers.
        /// </summary>
        F1 = 282
    }

    public enum MouseButton
    {
        PrimaryButton = Sdl.SDL_BUTTON_LEFT,
        MiddleButton = Sdl.SDL_BUTTON_MIDDLE,
        SecondaryButton = Sdl.SDL_BUTTON_RIGHT
    }

    public enum JoystickAxis
    {
        Horizontal = 0,
        Vertical = 1
    }

    public class KeyboardEventArgs : EventArgs
    {
        private readonly Key _key;

        public KeyboardEventArgs(Key key)
        {
            _key = key;
        }

        public Key Key { get { return _key; } }
    }

    public class MouseMotionEventArgs : EventArgs
    {
        private readonly Point _position;

        public MouseMotionEventArgs(Point position)
        {
            _position = position;
        }

        public Point Position { get { return _position; } }
    }

    public class MouseButtonEventArgs : EventArgs
    {
        private readonly MouseButton _button;

        public MouseButtonEventArgs(MouseButton button)
        {
            _button = button;
        }

        public MouseButton Button { get { return _button; } }
    }

    public class JoystickButtonEventArgs : EventArgs
    {
        private readonly int _button;

        public JoystickButtonEventArgs(int button)
        {
            _button = button;
        }

        public int Button { get { return _button; } }
    }

    /// <summary>
    /// This axis event carries nothing in this stub. SdlDotNet's version reports the joystick,
    /// which axis moved and its new value.
    /// </summary>
    public class JoystickAxisEventArgs : EventArgs
    {
    }

    public class Joystick
    {
        private readonly IntPtr _handle;

        internal Joystick(IntPtr handle)
        {
            _handle = handle;
        }

        /// <summary>
        /// The axis from 0 (left or up) to 1 (right or down), 0.5 at rest.
        /// </summary>
        public float GetAxisPosition(JoystickAxis axis)
        {
            return (Sdl.SDL_JoystickGetAxis(_handle, (int)axis) + 32768) / 65535f;
        }
    }

    public static class Joysticks
    {
        public static int NumberOfJoysticks
        {
            get
            {
                Events.Initialise();
                return Sdl.SDL_NumJoysticks();
            }
        }

        public static bool IsValidJoystickNumber(int index)
        {
            return index >= 0 && index < NumberOfJoysticks;
        }

        public static Joystick OpenJoystick(int index)
        {
            Events.Initialise();
            IntPtr handle = Sdl.SDL_JoystickOpen(index);
            if (handle == IntPtr.Zero)
                throw new InvalidOperationException(Sdl.SDL_GetError());
            Sdl.SDL_JoystickEventState(Sdl.SDL_ENABLE);
            return new Joystick(handle);
        }
    }

    public static class Mouse
    {
        public static bool ShowCursor
        {
            set
            {
                Events.Initialise();
                Sdl.SDL_ShowCursor(value ? Sdl.SDL_ENABLE : Sdl.SDL_DISABLE);
            }
        }
    }
}
