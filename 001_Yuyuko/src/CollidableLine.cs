/*
 * Treats a line as a strip of a given width, running from its position along a displacement
 * vector, and tests it against spheres; a line tested against a line always reports no hit.
 */
using System;

namespace Yuyuko
{
    public class CollidableLine : Collidable
    {
        protected Vector _displacement;

        protected int _width;

        public Vector Displacement
        {
            get
            {
                return _displacement;
            }
            set
            {
                _displacement = value;
            }
        }

        public int Width
        {
            get
            {
                return _width;
            }
            set
            {
                _width = value;
            }
        }

        public CollidableLine(int width, IPositionable position, Vector displacement)
            : base(position)
        {
            this._displacement = displacement;
            this._width = width;
        }

        public override bool Collide(CollidableSphere target)
        {
            Vector toCentre = target.Position - this.Position;
            // Signed distance of the sphere centre across the line; with a width of 4 and a radius
            // of 3, up to 5 on either side is accepted.
            float perpendicularDistance = toCentre.ScalarProjection(Displacement.PerVector());

            // perpendicular near
            if (Math.Abs(perpendicularDistance) > target.Radius + Width / 2f)
            {
                return false;
            }


            // Distance along the line from its start; the strip is lengthened by the radius at
            // both ends, so the accepted range runs from minus the radius to the length plus the
            // radius.
            float distanceAlong = toCentre.ScalarProjection(Displacement);

            // parallel near
            if (distanceAlong > Displacement.Length + target.Radius || distanceAlong < -target.Radius)
            {
                return false;
            }

            return true;
        }

        public override bool Collide(CollidableLine target)
        {
            return false;
        }
    }
}
