using System;

namespace Yuyuko
{
    /// <summary>
    /// Delegate for the handler called on control events
    /// </summary>
    /// <param name="control">the control associated with this event</param>
    public delegate void ControlEventHandler(int control, bool state, float degree);
    /// <summary>
    /// Delegate for the handler for the mouse event, called on mouse change
    /// </summary>
    /// <param name="position">the current position of the mouse</param>
    public delegate void ControlMouseHandler(Vector position);
}
