/*
 * A 2D vector that stores the form it was created in, Cartesian or polar. It computes the other
 * form lazily on first access to X/Y or Length/Angle and caches it behind the _have flags. Angles
 * are in degrees. Add and Minus return Cartesian vectors, while Multiply, Rotate and UnitVector
 * work through polar form. The perpendicular methods keep the form the vector already has.
 * Operations return a Vector rather than changing this one; apart from the caches, only CopyFrom
 * changes an existing vector.
 */
using System;
using Tao.OpenGl;
using Tao.Sdl;

namespace Yuyuko
{
    /// <summary>
    /// A 2d vector implementation, encoded internally in Cartesian coordinates, but
    /// can be accessed as Polar.
    /// </summary>
    public class Vector
    {
        /// <summary>
        /// Shared zero vector, also returned by Multiply with a zero factor.
        /// </summary>
        public static readonly Vector Empty = CreateCartesian(0f, 0f);

        protected const float _FullCircle = 360f;
        protected const float _HalfCircle = 180f;
        protected const float _QuarterCircle = 90f;
        /// <summary>
        /// Degrees per radian, 180/π rounded to float; the conversions divide or multiply by it.
        /// </summary>
        protected const float _DegreesPerRadian = 57.29578f;

        protected float _x;
        protected float _y;
        protected float _length;
        protected float _angle;

        /// <summary>
        /// The constructor always sets one of the flags; a set flag means that pair of fields holds
        /// valid values.
        /// </summary>
        protected bool _haveCartesian;
        protected bool _havePolar;

        public float X
        {
            get
            {
                // Converted from polar on first read and cached, so later reads skip the
                // trigonometry.
                if (!_haveCartesian)
                {
                    GetCartesian();
                }

                return _x;
            }
        }

        public float Y
        {
            get
            {
                if (!_haveCartesian)
                {
                    GetCartesian();
                }

                return _y;
            }
        }

        public float Length
        {
            get
            {
                if (!_havePolar)
                {
                    GetPolar();
                }

                return _length;
            }
        }

        public float Angle
        {
            get
            {
                if (!_havePolar)
                {
                    GetPolar();
                }

                return _angle;
            }
        }

        private Vector(float a, float b, bool polar)
        {
            if (polar)
            {
                _length = a;
                // The remainder keeps the sign: 450 becomes 90 and -450 becomes -90.
                _angle = b % _FullCircle;
                _havePolar = true;
            }
            else
            {
                _x = a;
                _y = b;
                _haveCartesian = true;
            }
        }

        /// <summary>
        /// A new vector with the other's coordinates.
        /// </summary>
        public Vector(Vector other)
        {
            CopyFrom(other);
        }

        /// <summary>
        /// Takes the other vector's coordinates into this one.
        /// </summary>
        public void CopyFrom(Vector other)
        {
            // The cached fields and both flags are copied too, so the copy keeps the same form and
            // any values already converted.
            _x = other._x;
            _y = other._y;
            _length = other._length;
            _angle = other._angle;
            _haveCartesian = other._haveCartesian;
            _havePolar = other._havePolar;
        }

        public static Vector CreateCartesian(float x, float y)
        {
            return new Vector(x, y, false);
        }

        public static Vector CreatePolar(float length, float angle)
        {
            return new Vector(length, angle, true);
        }

        protected void GetCartesian()
        {
            // Example: length 2 at angle 90 gives x about 0, from float rounding, and y equal to
            // 2.
            _x = (float)(Math.Cos(Angle / _DegreesPerRadian) * Length);
            _y = (float)(Math.Sin(Angle / _DegreesPerRadian) * Length);
            _haveCartesian = true;
        }

        protected void GetPolar()
        {
            // Atan2 puts the angle between -180 and 180, so (-1, -1) gives -135, not 225; a zero
            // vector gets angle 0 and length 0.
            _angle = (float)(Math.Atan2(Y, X) * _DegreesPerRadian);
            _length = (float)Math.Sqrt(X * X + Y * Y);
            _havePolar = true;
        }

        public static Vector operator +(Vector a, Vector b)
        {
            return a.Add(b);
        }

        public static Vector Add(Vector a, Vector b)
        {
            return a.Add(b);
        }

        public Vector Add(Vector b)
        {
            // Sums componentwise in Cartesian form, converting either operand first if it holds
            // only polar values.
            return CreateCartesian(this.X + b.X, this.Y + b.Y);
        }

        public static Vector operator -(Vector a, Vector b)
        {
            return a.Minus(b);
        }

        public static Vector Minus(Vector a, Vector b)
        {
            return a.Minus(b);
        }

        public Vector Minus(Vector b)
        {
            return CreateCartesian(this.X - b.X, this.Y - b.Y);
        }

        /// <summary>
        /// Both scalar operators take the vector on the left; only the static Multiply(int, Vector)
        /// accepts the scalar first.
        /// </summary>
        public static Vector operator *(Vector a, int b)
        {
            return a.Multiply(b);
        }

        public static Vector operator *(Vector a, float b)
        {
            return a.Multiply(b);
        }

        public static Vector Multiply(Vector a, int b)
        {
            return a.Multiply(b);
        }

        public static Vector Multiply(int a, Vector b)
        {
            return b.Multiply(a);
        }

        public static Vector Multiply(Vector a, float b)
        {
            return a.Multiply(b);
        }

        /// <summary>
        /// Scales through the polar form; a negative factor turns the vector half a circle, so
        /// Length stays positive.
        /// </summary>
        public Vector Multiply(int a)
        {
            return Multiply((float)a);
        }

        public Vector Multiply(float a)
        {
            if (a == 0f)
                return Empty;

            // Example: (3, 4) times -2 has length 10 at 53.13 + 180 = 233.13 degrees, which reads
            // back as about (-6, -8).
            return CreatePolar(this.Length * Math.Abs(a), a < 0 ? this.Angle + _HalfCircle : this.Angle);
        }

        public bool isEqualTo(Vector a)
        {
            // Compares Cartesian values exactly, so a polar-built vector can differ from its
            // Cartesian twin by float rounding; a null argument gives false.
            if (a == null)
                return false;

            return a.X == this.X && a.Y == this.Y;
        }

        public static float Dot(Vector a, Vector b)
        {
            return a.Dot(b);
        }

        public float Dot(Vector a)
        {
            return (this.X * a.X + this.Y * a.Y);
        }

        public static float ScalarProjection(Vector a, Vector b)
        {
            return a.ScalarProjection(b);
        }

        public float ScalarProjection(Vector a)
        {
            // Length of this vector's projection onto a: the dot product divided by a's length;
            // for example, (3, 4) onto (2, 0) gives 6 / 2 = 3.
            return this.Dot(a) / a.Length;
        }

        public static Vector PerVector(Vector a)
        {
            return a.PerVector();
        }

        public static Vector LeftPerVector(Vector a)
        {
            return a.LeftPerVector();
        }

        public static Vector RightPerVector(Vector a)
        {
            return a.RightPerVector();
        }

        public Vector PerVector()
        {
            // Defaults to the right-hand perpendicular.
            return this.RightPerVector();
        }

        /// <summary>
        /// A quarter turn anticlockwise in either form; (1, 0) gives (0, 1).
        /// </summary>
        public Vector LeftPerVector()
        {
            if (_havePolar)
            {
                // a quarter turn to the left of current angle.

                return CreatePolar(Length, Angle + _QuarterCircle);
            }
            else
            {
                // switch around co-ordinates and negate one.

                return CreateCartesian(-1 * this.Y, this.X);
            }
        }

        /// <summary>
        /// A quarter turn clockwise: (1, 0) gives (0, -1) in either form.
        /// </summary>
        public Vector RightPerVector()
        {
            if (_havePolar)
            {
                // a quarter turn to the right of current angle.

                return CreatePolar(Length, Angle - _QuarterCircle);
            }
            else
            {
                // switch around co-ordinates and negate one.

                return CreateCartesian(this.Y, -1 * this.X);
            }
        }

        /// <summary>
        /// Returns the unit vector of this vector, which is a unit length vector in the same direction.
        /// </summary>
        public static Vector UnitVector(Vector a)
        {
            return a.UnitVector();
        }

        /// <summary>
        /// Returns the unit vector of this vector, which is a unit length vector in the same direction.
        /// </summary>
        public Vector UnitVector()
        {
            // Keeps only the direction; a zero vector has angle 0, so its unit vector is (1, 0).
            return CreatePolar(1f, this.Angle);
        }

        public static Vector Rotate(Vector a, float angle)
        {
            return a.Rotate(angle);
        }

        public Vector Rotate(float angle)
        {
            // The angle is added in degrees, anticlockwise for positive values, and the result is
            // polar.
            return CreatePolar(this.Length, this.Angle + angle);
        }

        public Vector ReflectInX()
        {
            // Negates X only: (3, 4) becomes (-3, 4).
            return CreateCartesian(this.X * -1, this.Y);
        }

        public Vector ReflectInY()
        {
            // Negates Y only: (3, 4) becomes (3, -4).
            return CreateCartesian(this.X, this.Y * -1);
        }
    }
}
