namespace Yuyuko
{
    /// <summary>
    /// Directions are negative and buttons start at zero, so a control index of zero or more names
    /// a button.
    /// </summary>
    public enum Controls
    {
        Up = -4,
        Down = -3,
        Left = -2,
        Right = -1,
        Button1 = 0,
        Button2 = 1,
        Button3 = 2,
        Button4 = 3,
        Button5 = 4,
        BulletX = Button1,
        BulletZ = Button2,
        Lock = Button3,
    }

    /// <summary>
    /// Unit representing the current state of the directional
    /// </summary>
    public class ControlState
    {
        /// <summary>
        /// State and Degree are set on their own; nothing here keeps Degree at zero while State is
        /// false.
        /// </summary>
        private bool _state;    // State of the direction, true = enabled (down)
        private float _degree;  // Degree to which control is pressed, 1 = full, between 0 and 1

        public ControlState()
        {
            // A new instance begins released and at zero degree, which is the same state Reset
            // restores.
            Reset();
        }

        /// <summary>
        /// Resets all parameters to start-of-engine defaults
        /// </summary>
        public void Reset()
        {
            _state = false;
            _degree = 0;
        }

        public bool State
        {
            get { return _state; }
            set { _state = value; }
        }

        public float Degree
        {
            get { return _degree; }
            set { _degree = value; }
        }
    }
}
