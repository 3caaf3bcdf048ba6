/*
 * Base for behaviours that use both frame duration and elapsed time. When run as a plain Action,
 * Logic(duration) calls the two-argument overload with both values set to zero.
 */
using System;

namespace Yuyuko
{
    public class Behaviour : Action
    {
        public Behaviour(Entity parent) : base(parent) { }

        public virtual void Logic(float duration, float time) { }

        public override void Logic(float duration)
        {
            Logic(0, 0);
        }

        public virtual void Reset() { }
    }
}
