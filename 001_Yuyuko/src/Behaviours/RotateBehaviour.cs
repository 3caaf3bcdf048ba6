/*
 * Moves the parent around an axis point by setting its velocity on each tick, not its position.
 * The radius is either given or, when none is given, taken from the parent's distance on the first
 * tick. The radius grows by radialSpeed per second. The angular rate comes from omega in degrees
 * per second or, when omega is null, from a speed along the circle.
 */
using System;

using SdlDotNet.Graphics;

using Yuyuko.Script;

namespace Yuyuko.Behaviours
{
    public class RotateBehaviour : Behaviour
    {
        ITarget _axis;
        IGenerator _omega;
        IGenerator _velocity;
        float _radius;
        IGenerator _radialSpeed;
        float _radialOffset;

        public RotateBehaviour(Entity parent, ITarget axis, IGenerator omega, IGenerator velocity, IGenerator radius, IGenerator radialSpeed)
            : base(parent)
        {
            _axis = axis;
            _omega = omega;
            _velocity = velocity;
            _radius = radius != null ? radius.GetNumber() : -1;
            _radialSpeed = radialSpeed;
            _radialOffset = 0;
        }

        /// <summary>
        /// Logic tick.
        /// </summary>
        public override void Logic(float duration, float time)
        {
            Vector axisPosition = _axis.GetTargetPosition();
            // A value of -1 marks a missing radius. The radius is then taken once and kept,
            // because Reset clears only the radial offset.
            if (_radius == -1)
            {
                _radius = (Parent.Position - axisPosition).Length;
            }

            Vector pos = Parent.Position - axisPosition;

            _radialOffset += _radialSpeed.GetNumber() * duration;
            float r = _radius + _radialOffset;

            float angle;

            if (_omega != null)
            {
                angle = pos.Angle + _omega.GetNumber() * duration;
            }
            else
            {
                float circumference = (float)(2.0 * Math.PI * r);
                // This converts a speed along the circle into degrees; e.g. a speed of 100 at r 50
                // gives about 114.6 degrees per second.
                angle = pos.Angle + _velocity.GetNumber() * duration / circumference * 360.0f;
            }

            Vector newPos = Vector.CreatePolar(r, angle);

            // The velocity that carries the offset from pos to newPos within this tick's duration.
            Parent.Velocity = (newPos - pos) * (1 / duration);
        }

        public override void Reset()
        {
            _radialOffset = 0;
        }
    }
}
