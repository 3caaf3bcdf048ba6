/*
 * Turns keyboard, joystick and mouse input into integer control ids held in static dictionaries,
 * so game code can poll a control's on/off state and its degree, or subscribe to down, up and
 * change events. Bindings are added with AddKeyControl and AddJoystickControl; HookEvents has to
 * run before any input is seen, because it subscribes the handlers and opens the first joystick.
 * Key, button and mouse handlers update the state and then raise events. Stick directions come
 * only from PollJoystick, which has to be called repeatedly to read the axes. Mouse buttons are
 * fixed to three controls and write the key state dictionary, so they read as key presses.
 */
using System.Collections.Generic;
using SdlDotNet.Core;
using SdlDotNet.Input;
using System.Drawing;

namespace Yuyuko
{
    public class Control
    {
        protected const int MouseTolerance = 5;

        /// <summary>
        /// Maps each bound key to its control id; several keys may share one control, but each key
        /// maps to a single control.
        /// </summary>
        protected static Dictionary<Key, int> _keyControls = new Dictionary<Key, int>();

        /// <summary>
        /// Maps joystick button numbers to control ids, in the same way as the key map.
        /// </summary>
        protected static Dictionary<int, int> _joystickControls = new Dictionary<int, int>();

        /// <summary>
        /// On/off state per control from keys, and also from mouse buttons.
        /// </summary>
        protected static Dictionary<int, bool> _keyControlState = new Dictionary<int, bool>();

        /// <summary>
        /// On/off state per control from joystick buttons and from the stick directions set in
        /// PollJoystick.
        /// </summary>
        protected static Dictionary<int, bool> _joystickControlState = new Dictionary<int, bool>();

        /// <summary>
        /// Degree per control, written only as 0 or 1 in this class; it is shared by every input
        /// source, so the last event to touch a control sets it.
        /// </summary>
        protected static Dictionary<int, float> _controlDegree = new Dictionary<int, float>();

        /// <summary>
        /// Stays null unless HookEvents finds joystick 0; PollJoystick reads it directly.
        /// </summary>
        protected static Joystick joystick;

        /// <summary>
        /// Mouse position with y counted from the bottom of the screen, as set by MouseMotion.
        /// </summary>
        protected static Vector _mousePosition = Vector.Empty;

        public static void AddKeyControl(Controls control, Key key)
        {
            AddKeyControl((int) control, key);
        }

        public static void AddKeyControl(int control, Key key)
        {
            // A key that is already bound keeps its first control; binding it again is ignored
            // without error.
            if (_keyControls.ContainsKey(key))
            {
                return;
            }

            _keyControls.Add(key, control);

            // State and degree entries are created only when missing, so binding a second key to a
            // control keeps whatever state that control already has.
            if (!_keyControlState.ContainsKey(control))
            {
                _keyControlState.Add(control, false);
            }

            if (!_controlDegree.ContainsKey(control))
            {
                _controlDegree.Add(control, 0);
            }

        }

        public static void AddJoystickControl(Controls control, int button)
        {
            AddJoystickControl((int)control, button);
        }

        public static void AddJoystickControl(int control, int button)
        {
            // Same rule as for keys: a button that is bound once keeps its first control.
            if (_joystickControls.ContainsKey(button))
            {
                return;
            }

            _joystickControls.Add(button, control);

            if (!_joystickControlState.ContainsKey(control))
            {
                _joystickControlState.Add(control, false);
            }

            if (!_controlDegree.ContainsKey(control))
            {
                _controlDegree.Add(control, 0);
            }           
        }

        public static bool GetControlState(Controls control)
        {
            return GetControlState((int)control);
        }

        public static bool GetControlState(int control)
        {
            // Key and joystick states are ORed, so a control is on while any source holds it; ids
            // that were never bound give false.
            bool state = false;
            if (_keyControlState.ContainsKey(control))
            {
                state = state || _keyControlState[control];
            }

            if (_joystickControlState.ContainsKey(control))
            {
                state = state || _joystickControlState[control];
            }

            return state;
        }

        public static float GetControlDegree(Controls control)
        {
            return GetControlDegree((int)control);
        }

        public static float GetControlDegree(int control)
        {
            // A pressed key or mouse button forces full degree, whatever a joystick wrote since;
            // otherwise the shared degree is used, and unknown ids give 0.
            if (_keyControlState.ContainsKey(control) && _keyControlState[control])
            {
                return 1;
            }

            if (_controlDegree.ContainsKey(control))
            {
                return _controlDegree[control];
            }

            return 0;
        }

        public static Vector GetMousePosition()
        {
            return _mousePosition;
        }

        public static bool IsMouseIn(Rectangle rect)
        {
            // Bounds are inclusive on all four sides, and the rectangle is compared as it is
            // against the stored position, whose y is flipped.
            if (_mousePosition.X >= rect.Left && _mousePosition.X <= rect.Right && _mousePosition.Y >= rect.Top && _mousePosition.Y <= rect.Bottom)
            {
                return true;
            }

            return false;
        }

        public static void HookEvents()
        {
            // Each handler is taken off first, so a repeated call leaves it subscribed once.
            Events.KeyboardDown -= KeyDown;
            Events.KeyboardDown += KeyDown;
            Events.KeyboardUp -= KeyUp;
            Events.KeyboardUp += KeyUp;

            Events.JoystickAxisMotion -= JoystickAxisMotion;
            Events.JoystickAxisMotion += JoystickAxisMotion;
            Events.JoystickButtonDown -= JoystickButtonDown;
            Events.JoystickButtonDown += JoystickButtonDown;
            Events.JoystickButtonUp -= JoystickButtonUp;
            Events.JoystickButtonUp += JoystickButtonUp;

            Events.MouseButtonDown -= MouseButtonDown;
            Events.MouseButtonDown += MouseButtonDown;
            Events.MouseButtonUp -= MouseButtonUp;
            Events.MouseButtonUp += MouseButtonUp;

            Events.MouseMotion -= MouseMotion;
            Events.MouseMotion += MouseMotion;

            // Only joystick 0 is opened; when none is connected the field keeps its earlier value.
            if (Joysticks.IsValidJoystickNumber(0))
            {
                joystick = Joysticks.OpenJoystick(0);
            }

            // Reserves the direction ids for joystick direction events. The check on Left keeps
            // repeated calls from adding duplicate keys, which would throw.
            if (!_joystickControlState.ContainsKey((int)Controls.Left))
            {
                _joystickControlState.Add((int)Controls.Up, false);
                _joystickControlState.Add((int)Controls.Down, false);

                _joystickControlState.Add((int)Controls.Left, false);
                _joystickControlState.Add((int)Controls.Right, false);
            }
        }

        private static void MouseMotion(object sender, MouseMotionEventArgs e)
        {
            Point position = e.Position;
            // Screen y is flipped so that y grows upward: on a screen 480 high, a pointer at y 0
            // becomes 480, and one at 480 becomes 0.
            _mousePosition = Vector.CreateCartesian(position.X, GameContext.Current.Screen.Height - e.Position.Y);
            FireMouseChange(_mousePosition);            
        }

        private static void MouseButtonUp(object sender, MouseButtonEventArgs e)
        {
            int control = -1;
            // Mouse buttons are fixed: primary to BulletX, secondary to BulletZ and middle to
            // Lock; other buttons are ignored.
            switch (e.Button)
            {
                case MouseButton.PrimaryButton:
                    control = (int)Controls.BulletX;
                    break;

                case MouseButton.SecondaryButton:
                    control = (int)Controls.BulletZ;
                    break;

                case MouseButton.MiddleButton:
                    control = (int)Controls.Lock;
                    break;

                default:
                    return;

            }

            // Assigning through the indexer adds the entries when they are missing, so mouse
            // controls work without any prior binding.
            _controlDegree[control] = 0;
            _keyControlState[control] = false;

            // Up fires before Change, after the state has already been updated, so handlers that
            // poll see the new state.
            FireControlUp(control, false, 0);
            FireControlChange(control, false, 0);
        }

        private static void MouseButtonDown(object sender, MouseButtonEventArgs e)
        {
            int control = -1;
            switch (e.Button)
            {
                case MouseButton.PrimaryButton:
                    control = (int)Controls.BulletX;
                    break;

                case MouseButton.SecondaryButton:
                    control = (int)Controls.BulletZ;
                    break;

                case MouseButton.MiddleButton:
                    control = (int)Controls.Lock;
                    break;

                default:
                    return;

            }

            _controlDegree[control] = 1;
            _keyControlState[control] = true;

            FireControlDown(control, true, 1);
            FireControlChange(control, true, 1);
        }

        private static void JoystickButtonUp(object sender, JoystickButtonEventArgs e)
        {
            // Buttons with no binding are ignored.
            if (!_joystickControls.ContainsKey(e.Button))
            {
                return;
            }

            int control = _joystickControls[e.Button];

            // Only the joystick state is cleared; a key held for the same control keeps that
            // control on.
            _joystickControlState[control] = false;
            _controlDegree[control] = 0;

            FireControlUp(control, false, 0);
            FireControlChange(control, false, 0);
        }

        private static void JoystickButtonDown(object sender, JoystickButtonEventArgs e)
        {
            if (!_joystickControls.ContainsKey(e.Button))
            {
                return;
            }

            int control = _joystickControls[e.Button];

            _joystickControlState[control] = true;
            _controlDegree[control] = 1;

            FireControlDown(control, true, 1);
            FireControlChange(control, true, 1);
        }

        private static void JoystickAxisMotion(object sender, JoystickAxisEventArgs e)
        {

        }

        /// <summary>
        /// Reads the two stick axes into Up, Down, Left and Right states and raises ControlDown and
        /// ControlUp for them, but never ControlChange; it relies on the joystick opened by
        /// HookEvents.
        /// </summary>
        public static void PollJoystick()
        {
            // Horizontal stick: above 0.7 is right, below 0.3 is left, and 0.3 to 0.7 inclusive is
            // centred, which releases both directions.
            float axis = joystick.GetAxisPosition(JoystickAxis.Horizontal);
            if (axis > 0.7)
            {
                // Events fire before the dictionaries change, and only on a change judged by
                // GetControlState, which also counts keys; holding the Left key while the stick
                // points right fires Left up on every poll, while a stick held steady with no keys
                // fires nothing after its first poll.
                if (GetControlState(Controls.Left))
                {
                    FireControlUp((int)Controls.Left, false, 0);
                }
                if (!GetControlState(Controls.Right))
                {
                    FireControlDown((int)Controls.Right, true, 1);

                }
                _joystickControlState[(int)Controls.Left] = false;
                SetJoystickControlDegree((int)Controls.Left, 0);
                _joystickControlState[(int)Controls.Right] = true;
                SetJoystickControlDegree((int)Controls.Right, 1);
            }
            else if (axis < 0.3)
            {
                if (!GetControlState(Controls.Left))
                {
                    FireControlDown((int)Controls.Left, true, 1);
                }
                if (GetControlState(Controls.Right))
                {
                    FireControlUp((int)Controls.Right, false, 0);
                }
                _joystickControlState[(int)Controls.Left] = true;
                SetJoystickControlDegree((int)Controls.Left, 1);
                _joystickControlState[(int)Controls.Right] = false;
                SetJoystickControlDegree((int)Controls.Right, 0);
            }
            else if (axis >= 0.3 && axis <= 0.7)
            {
                if (GetControlState(Controls.Left))
                {
                    FireControlUp((int)Controls.Left, false, 0);
                }
                if (GetControlState(Controls.Right))
                {
                    FireControlUp((int)Controls.Right, false, 0);
                }
                _joystickControlState[(int)Controls.Left] = false;
                SetJoystickControlDegree((int)Controls.Left, 0);
                _joystickControlState[(int)Controls.Right] = false;
                SetJoystickControlDegree((int)Controls.Right, 0);
            }

            axis = joystick.GetAxisPosition(JoystickAxis.Vertical);
            // The vertical stick uses the same bands, reading above 0.7 as Down and below 0.3 as
            // Up.
            if (axis > 0.7)
            {
                if (GetControlState(Controls.Up))
                {
                    FireControlUp((int)Controls.Up, false, 0);
                }
                if (!GetControlState(Controls.Down))
                {
                    FireControlDown((int)Controls.Down, true, 1);

                }
                _joystickControlState[(int)Controls.Up] = false;
                SetJoystickControlDegree((int)Controls.Up, 0);
                _joystickControlState[(int)Controls.Down] = true;
                SetJoystickControlDegree((int)Controls.Down, 1);
            }
            else if (axis < 0.3)
            {
                if (!GetControlState(Controls.Up))
                {
                    FireControlDown((int)Controls.Up, true, 1);
                }
                if (GetControlState(Controls.Down))
                {
                    FireControlUp((int)Controls.Down, false, 0);
                }
                _joystickControlState[(int)Controls.Up] = true;
                SetJoystickControlDegree((int)Controls.Up, 1);
                _joystickControlState[(int)Controls.Down] = false;
                SetJoystickControlDegree((int)Controls.Down, 0);
            }
            else if (axis >= 0.3 && axis <= 0.7)
            {
                if (GetControlState(Controls.Up))
                {
                    FireControlUp((int)Controls.Up, false, 0);
                }
                if (GetControlState(Controls.Down))
                {
                    FireControlUp((int)Controls.Down, false, 0);
                }
                _joystickControlState[(int)Controls.Down] = false;
                SetJoystickControlDegree((int)Controls.Down, 0);
                _joystickControlState[(int)Controls.Up] = false;
                SetJoystickControlDegree((int)Controls.Up, 0);
            }


        }

        private static void SetJoystickControlDegree(int control, float degree)
        {
            // Writes the shared degree directly, replacing any value a key or button set for this
            // control.
            _controlDegree[control] = degree;
        }

        private static void KeyUp(object sender, KeyboardEventArgs e)
        {
            // Keys with no binding are ignored.
            if (!_keyControls.ContainsKey(e.Key))
            {
                return;
            }

            int control = _keyControls[e.Key];

            _keyControlState[control] = false;

            _controlDegree[control] = 0;

            FireControlUp(control, false, 0);
            FireControlChange(control, false, 0);
        }

        private static void KeyDown(object sender, KeyboardEventArgs e)
        {
            if (!_keyControls.ContainsKey(e.Key))
            {
                return;
            }

            int control = _keyControls[e.Key];

            // State and degree are set before the events fire, so handlers that poll see the key
            // as held.
            _keyControlState[control] = true;

            _controlDegree[control] = 1;

            FireControlDown(control, true, 1);
            FireControlChange(control, true, 1);            
        }

        /// <summary>
        /// Handlers receive the control id, its new on/off state and its degree.
        /// </summary>
        public static event ControlEventHandler ControlDown;
        public static event ControlEventHandler ControlUp;
        public static event ControlEventHandler ControlChange;

        public static event ControlMouseHandler MouseChange;

        private static void FireControlDown(int control, bool state, float degree)
        {
            // Raising the event only when there is a subscriber avoids invoking a null delegate.
            if (ControlDown != null)
            {
                ControlDown(control, state, degree);
            }
        }

        private static void FireControlUp(int control, bool state, float degree)
        {
            if (ControlUp != null)
            {
                ControlUp(control, state, degree);
            }
        }

        private static void FireControlChange(int control, bool state, float degree)
        {
            if (ControlChange != null)
            {
                ControlChange(control, state, degree);
            }
        }

        private static void FireMouseChange(Vector position)
        {
            if (MouseChange != null)
            {
                MouseChange(position);
            }
        }
    }
}
