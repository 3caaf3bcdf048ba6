/*
 * Tests circle-against-circle overlap, using a cheap per-axis rejection before the exact
 * squared-distance check, and hands line tests to the line so that both orders give the same
 * answer.
 */
using System;

namespace Yuyuko
{
    public class CollidableSphere : Collidable
    {
        protected float _radius;

        public float Radius
        {
            get { return _radius; }
        }

        public override Collidable InnerCollidable
        {
            get
            {
                return this;
            }
        }

        public CollidableSphere(float radius, IPositionable position)
            : base(position)
        {
            _radius = radius;   
        }

        public override bool Collide(CollidableSphere target)
        {

            // check the bounding box of the circles
            float radiusSumSquared = (float)Math.Pow(target.Radius + _radius, 2);

            // Check the bounding box of the two circles
            float xDistance = Math.Abs(target.Position.X - this.Position.X);
            if (xDistance >= target.Radius + _radius)
            {
                return false;
            }

            float yDistance = Math.Abs(target.Position.Y - this.Position.Y);
            if (yDistance >= target.Radius + _radius)
            {
                return false;
            }

            // bounding box check passed, now circle vs. circle
            float distanceSquared = (float)(Math.Pow(xDistance, 2) + Math.Pow(yDistance, 2));
            // The comparison is strict, so touching circles do not collide: radii 2 and 3 at
            // offsets 3 and 4 pass the box check, but the squared distance of 25 is not under 25.
            if (distanceSquared < radiusSumSquared)
            {
                return true;
            }
            

            // no collision
            return false;

        }

        public override bool Collide(CollidableLine target)
        {
            return target.Collide(this);
        }
    }
}
