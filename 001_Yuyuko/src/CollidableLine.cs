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

        /// <summary>
        /// The line runs from Position along Displacement. The circle hits if its perpendicular
        /// distance is within radius plus half the width and its projection along the line lies in
        /// [-radius, length + radius].
        /// </summary>
        public override bool Collide(CollidableSphere target)
        {
            Vector AO = target.Position - this.Position;
            float aperpOdotb = AO.ScalarProjection(Displacement.PerVector());

            // perpendicular near
            if (Math.Abs(aperpOdotb) > target.Radius + Width / 2f)
            {
                return false;
            }


            float aOdotb = AO.ScalarProjection(Displacement);

            // parallel near
            if (aOdotb > Displacement.Length + target.Radius || aOdotb < 0 - target.Radius)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Line against line never reports a collision.
        /// </summary>
        public override bool Collide(CollidableLine target)
        {
            return false;
        }
    }
}
