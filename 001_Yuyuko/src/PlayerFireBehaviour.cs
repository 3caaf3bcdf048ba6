/*
 * Attaches a periodic fire behaviour to the parent while Button1 is held and removes it when the
 * button is released.
 */
using System;
using Yuyuko.Behaviours;

namespace Yuyuko
{
    public class PlayerFireBehaviour : Behaviour
    {
        public PlayerFireBehaviour(Entity parent, float period, Action fireAction) : base(parent)
        {
            fireBehaviour = new PeriodicActionBehaviour(parent, period, fireAction);
            firing = false;
        }

        PeriodicActionBehaviour fireBehaviour;
        bool firing;

        /// <summary>
        /// The firing flag means adding and removing happen only when the button state changes, so
        /// the periodic behaviour is attached at most once at a time.
        /// </summary>
        public override void Logic(float duration, float time)
        {
            if (firing && !Control.GetControlState(Controls.Button1))
            {
                firing = false;
                Parent.RemoveBehaviour(fireBehaviour);
            }
            else if (!firing && Control.GetControlState(Controls.Button1))
            {
                firing = true;
                Parent.AddBehaviour(fireBehaviour);
            }
        }
    }
}
