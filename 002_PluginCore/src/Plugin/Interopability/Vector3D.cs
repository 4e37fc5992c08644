// Puts Vector3D's namespace in scope in every file: the files that use it have no using for it.
global using Plugin.Interopability;
using System;
using System.Globalization;

namespace Plugin.Interopability
{
    /// <summary>
    /// Holds a three-component double vector that is copied by value and has public, mutable X, Y
    /// and Z fields. It offers component-wise arithmetic, length, distance, dot and cross products,
    /// interpolation and component-wise min and max. Swizzle properties read or reorder components
    /// into Double2 or new Vector3D values. ToString and Format join the three invariant-culture
    /// numbers with a decoded separator, and Parse splits text on single spaces. Normalize and the
    /// two-component swizzle setters change the instance they are called on, so calling them on a
    /// copy, such as a property result, changes only that copy.
    /// </summary>
    public struct Vector3D
    {
        /// <summary>
        /// Parse is the only shown user of these separators. Because there is a single space and no
        /// option to drop empty entries, two spaces in a row produce an empty part, and that part
        /// fails to parse.
        /// </summary>
        private static char[] Separators = new char[]
        {
            ' '
        };

        public Vector3D(double X, double Y, double Z)
        {
            this.X = X;
            this.Y = Y;
            this.Z = Z;
        }

        /// <summary>
        /// Copies the three fields, so later changes to either vector do not affect the other.
        /// </summary>
        public Vector3D(Vector3D v)
        {
            this.X = v.X;
            this.Y = v.Y;
            this.Z = v.Z;
        }

        /// <summary>
        /// Takes only X, Y and Z from the Vector4 and assigns each one to a double field.
        /// </summary>
        public Vector3D(Vector4 v)
        {
            this.X = v.X;
            this.Y = v.Y;
            this.Z = v.Z;
        }

        public static Vector3D Zero()
        {
            return new Vector3D(0.0, 0.0, 0.0);
        }

        /// <summary>
        /// Max of this value and any vector v without NaN components returns v, because every other
        /// double is greater than negative infinity.
        /// </summary>
        public static Vector3D NegativeInfinity()
        {
            return new Vector3D(double.NegativeInfinity, double.NegativeInfinity, double.NegativeInfinity);
        }

        /// <summary>
        /// In the same way, Min of this value and any vector v without NaN components returns v.
        /// </summary>
        public static Vector3D PositiveInfinity()
        {
            return new Vector3D(double.PositiveInfinity, double.PositiveInfinity, double.PositiveInfinity);
        }

        public override string ToString()
        {
            // Each component is written with the invariant culture, so the decimal separator does
            // not depend on the machine's locale.
            return string.Concat(new string[]
            {
                this.X.ToString(NumberFormatInfo.InvariantInfo),
                StringResolver.Decode(344073742),
                this.Y.ToString(NumberFormatInfo.InvariantInfo),
                StringResolver.Decode(344073742),
                this.Z.ToString(NumberFormatInfo.InvariantInfo)
            });
        }

        public string Format(string format)
        {
            // Every component uses the same numeric format string with the invariant culture, for
            // example "F2" turns 1.5 into 1.50. An invalid format string makes double.ToString
            // throw a FormatException.
            return string.Concat(new string[]
            {
                this.X.ToString(format, NumberFormatInfo.InvariantInfo),
                StringResolver.Decode(344073742),
                this.Y.ToString(format, NumberFormatInfo.InvariantInfo),
                StringResolver.Decode(344073742),
                this.Z.ToString(format, NumberFormatInfo.InvariantInfo)
            });
        }

        public FloatVector3 ToSingleVector()
        {
            // Each component is cast to float, so it loses precision, and a magnitude beyond float
            // range becomes infinity.
            return new FloatVector3((float)this.X, (float)this.Y, (float)this.Z);
        }

        [ContractMarker]
        public Double2 XY
        {
            get
            {
                return new Double2(this.X, this.Y);
            }
            // Writes only X and Y and leaves Z unchanged.
            set
            {
                this.X = value.X;
                this.Y = value.Y;
            }
        }

        [ContractMarker]
        public Double2 XZ
        {
            get
            {
                return new Double2(this.X, this.Z);
            }
            // value.X goes into X and value.Y into Z, matching the order of the getter.
            set
            {
                this.X = value.X;
                this.Z = value.Y;
            }
        }

        [ContractMarker]
        public Double2 YX
        {
            get
            {
                return new Double2(this.Y, this.X);
            }
            // value.X goes into Y and value.Y into X, so the two components are stored swapped.
            set
            {
                this.Y = value.X;
                this.X = value.Y;
            }
        }

        [ContractMarker]
        public Double2 YZ
        {
            get
            {
                return new Double2(this.Y, this.Z);
            }
            set
            {
                this.Y = value.X;
                this.Z = value.Y;
            }
        }

        [ContractMarker]
        public Double2 ZX
        {
            get
            {
                return new Double2(this.Z, this.X);
            }
            // value.X goes into Z and value.Y into X, the reverse of the getter order of XZ.
            set
            {
                this.Z = value.X;
                this.X = value.Y;
            }
        }

        [ContractMarker]
        public Double2 ZY
        {
            get
            {
                return new Double2(this.Z, this.Y);
            }
            set
            {
                this.Z = value.X;
                this.Y = value.Y;
            }
        }

        /// <summary>
        /// This swizzle and the other swizzles that repeat a component have only a getter.
        /// </summary>
        [ContractMarker]
        public Double2 XX
        {
            get
            {
                return new Double2(this.X, this.X);
            }
        }

        [ContractMarker]
        public Double2 YY
        {
            get
            {
                return new Double2(this.Y, this.Y);
            }
        }

        [ContractMarker]
        public Double2 ZZ
        {
            get
            {
                return new Double2(this.Z, this.Z);
            }
        }

        /// <summary>
        /// Returns a new vector equal to this one, with components in the same order.
        /// </summary>
        [ContractMarker]
        public Vector3D XYZ
        {
            get
            {
                return new Vector3D(this.X, this.Y, this.Z);
            }
        }

        [ContractMarker]
        public Vector3D XZY
        {
            get
            {
                return new Vector3D(this.X, this.Z, this.Y);
            }
        }

        /// <summary>
        /// Rotates the components, for example (1,2,3) becomes (2,3,1).
        /// </summary>
        [ContractMarker]
        public Vector3D YZX
        {
            get
            {
                return new Vector3D(this.Y, this.Z, this.X);
            }
        }

        [ContractMarker]
        public Vector3D YXZ
        {
            get
            {
                return new Vector3D(this.Y, this.X, this.Z);
            }
        }

        /// <summary>
        /// Rotates the other way, for example (1,2,3) becomes (3,1,2).
        /// </summary>
        [ContractMarker]
        public Vector3D ZXY
        {
            get
            {
                return new Vector3D(this.Z, this.X, this.Y);
            }
        }

        [ContractMarker]
        public Vector3D ZYX
        {
            get
            {
                return new Vector3D(this.Z, this.Y, this.X);
            }
        }

        [ContractMarker]
        public Vector3D XXY
        {
            get
            {
                return new Vector3D(this.X, this.X, this.Y);
            }
        }

        [ContractMarker]
        public Vector3D XYX
        {
            get
            {
                return new Vector3D(this.X, this.Y, this.X);
            }
        }

        [ContractMarker]
        public Vector3D YXX
        {
            get
            {
                return new Vector3D(this.Y, this.X, this.X);
            }
        }

        [ContractMarker]
        public Vector3D XXZ
        {
            get
            {
                return new Vector3D(this.X, this.X, this.Z);
            }
        }

        [ContractMarker]
        public Vector3D XZX
        {
            get
            {
                return new Vector3D(this.X, this.Z, this.X);
            }
        }

        [ContractMarker]
        public Vector3D ZXX
        {
            get
            {
                return new Vector3D(this.Z, this.X, this.X);
            }
        }

        [ContractMarker]
        public Vector3D YYX
        {
            get
            {
                return new Vector3D(this.Y, this.Y, this.X);
            }
        }

        [ContractMarker]
        public Vector3D YXY
        {
            get
            {
                return new Vector3D(this.Y, this.X, this.Y);
            }
        }

        [ContractMarker]
        public Vector3D XYY
        {
            get
            {
                return new Vector3D(this.X, this.Y, this.Y);
            }
        }

        [ContractMarker]
        public Vector3D YYZ
        {
            get
            {
                return new Vector3D(this.Y, this.Y, this.Z);
            }
        }

        [ContractMarker]
        public Vector3D YZY
        {
            get
            {
                return new Vector3D(this.Y, this.Z, this.Y);
            }
        }

        [ContractMarker]
        public Vector3D ZYY
        {
            get
            {
                return new Vector3D(this.Z, this.Y, this.Y);
            }
        }

        [ContractMarker]
        public Vector3D ZZX
        {
            get
            {
                return new Vector3D(this.Z, this.Z, this.X);
            }
        }

        [ContractMarker]
        public Vector3D ZXZ
        {
            get
            {
                return new Vector3D(this.Z, this.X, this.Z);
            }
        }

        [ContractMarker]
        public Vector3D XZZ
        {
            get
            {
                return new Vector3D(this.X, this.Z, this.Z);
            }
        }

        [ContractMarker]
        public Vector3D ZZY
        {
            get
            {
                return new Vector3D(this.Z, this.Z, this.Y);
            }
        }

        [ContractMarker]
        public Vector3D ZYZ
        {
            get
            {
                return new Vector3D(this.Z, this.Y, this.Z);
            }
        }

        [ContractMarker]
        public Vector3D YZZ
        {
            get
            {
                return new Vector3D(this.Y, this.Z, this.Z);
            }
        }

        public static Vector3D operator +(Vector3D left, Vector3D right)
        {
            return new Vector3D(left.X + right.X, left.Y + right.Y, left.Z + right.Z);
        }

        public static Vector3D operator -(Vector3D left, Vector3D right)
        {
            return new Vector3D(left.X - right.X, left.Y - right.Y, left.Z - right.Z);
        }

        public static Vector3D operator -(Vector3D value)
        {
            return new Vector3D(-value.X, -value.Y, -value.Z);
        }

        /// <summary>
        /// Adds the scalar to every component, for example (1,2,3) + 1 gives (2,3,4).
        /// </summary>
        public static Vector3D operator +(Vector3D vector, double scalar)
        {
            return new Vector3D(vector.X + scalar, vector.Y + scalar, vector.Z + scalar);
        }

        public static Vector3D operator -(Vector3D vector, double scalar)
        {
            return new Vector3D(vector.X - scalar, vector.Y - scalar, vector.Z - scalar);
        }

        public static Vector3D operator *(Vector3D vector, double scalar)
        {
            return new Vector3D(vector.X * scalar, vector.Y * scalar, vector.Z * scalar);
        }

        /// <summary>
        /// Gives the same result as vector * scalar, so the scalar can be written on either side.
        /// </summary>
        public static Vector3D operator *(double scalar, Vector3D vector)
        {
            return new Vector3D(vector.X * scalar, vector.Y * scalar, vector.Z * scalar);
        }

        /// <summary>
        /// Returns false for any object that is not a boxed Vector3D, and otherwise compares with
        /// the == operator below.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is Vector3D && this == (Vector3D)obj;
        }

        /// <summary>
        /// Compares the components exactly, with no tolerance. A vector with a NaN component is not
        /// equal to itself.
        /// </summary>
        public static bool operator ==(Vector3D left, Vector3D right)
        {
            return left.X == right.X && left.Y == right.Y && left.Z == right.Z;
        }

        public static bool operator !=(Vector3D left, Vector3D right)
        {
            // Returns true when any component differs. This includes NaN components, so == and !=
            // always give opposite results.
            return left.X != right.X || left.Y != right.Y || left.Z != right.Z;
        }

        public override int GetHashCode()
        {
            // Combines the component hashes with XOR, so vectors with the same components in
            // another order hash alike, for example (1,2,3) and (3,2,1).
            return this.X.GetHashCode() ^ this.Y.GetHashCode() ^ this.Z.GetHashCode();
        }

        public double LengthSquared()
        {
            // Avoids the square root, so it is cheaper when only comparing lengths.
            return this.X * this.X + this.Y * this.Y + this.Z * this.Z;
        }

        public double Length()
        {
            // Squares each component directly, so very large components overflow to infinity: a
            // component of 1e200 gives a length of infinity.
            return Math.Sqrt(this.X * this.X + this.Y * this.Y + this.Z * this.Z);
        }

        public double DistanceSquared(Vector3D other)
        {
            // Uses the squared length of the difference, so no square root is taken. It is
            // symmetric, because negating the difference leaves its squared length the same.
            return (other - this).LengthSquared();
        }

        public double Distance(Vector3D other)
        {
            return (other - this).Length();
        }

        public double Dot(Vector3D other)
        {
            return this.X * other.X + this.Y * other.Y + this.Z * other.Z;
        }

        public static Vector3D Cross(Vector3D left, Vector3D right)
        {
            // Computes (Y*rZ - Z*rY, Z*rX - X*rZ, X*rY - Y*rX) with the terms rearranged. For
            // example, X axis cross Y axis is 1*1 for Z and 0 for X and Y, giving (0,0,1).
            return new Vector3D(-left.Z * right.Y + left.Y * right.Z, left.Z * right.X - left.X * right.Z, -left.Y * right.X + left.X * right.Y);
        }

        /// <summary>
        /// left and right are passed by value, so the result is still correct when result is the
        /// same variable as one of the arguments.
        /// </summary>
        public static void Cross(Vector3D left, Vector3D right, ref Vector3D result)
        {
            result.X = -left.Z * right.Y + left.Y * right.Z;
            result.Y = left.Z * right.X - left.X * right.Z;
            result.Z = -left.Y * right.X + left.X * right.Y;
        }

        public static double Dot(Vector3D left, Vector3D right)
        {
            return left.Dot(right);
        }

        public static Vector3D Normalized(Vector3D vector)
        {
            // A zero-length vector gives an infinite inverse, and multiplying its zero components
            // by that gives NaN components.
            double inverseLength = 1.0 / vector.Length();
            return new Vector3D(vector.X * inverseLength, vector.Y * inverseLength, vector.Z * inverseLength);
        }

        /// <summary>
        /// Scales this instance in place and also returns the new value. For example, (3,0,4) has
        /// length 5 and inverse 0.2, so it becomes (0.6,0,0.8).
        /// </summary>
        public Vector3D Normalize()
        {
            double inverseLength = 1.0 / this.Length();
            this.X *= inverseLength;
            this.Y *= inverseLength;
            this.Z *= inverseLength;
            return this;
        }

        public bool Any(Func<double, bool> predicate)
        {
            // Evaluation short-circuits, so the predicate may not run for Y or Z.
            return predicate(this.X) || predicate(this.Y) || predicate(this.Z);
        }

        public bool All(Func<double, bool> predicate)
        {
            // Stops at the first component that fails, so later components may not be tested.
            return predicate(this.X) && predicate(this.Y) && predicate(this.Z);
        }

        public static Vector3D Lerp(Vector3D from, Vector3D to, double amount)
        {
            // amount is not clamped: 0 gives from, 1 gives to, and values outside 0 to 1
            // extrapolate. For example, from (0,0,0) to (10,20,30) at 0.25 gives (2.5,5,7.5).
            return from * (1.0 - amount) + to * amount;
        }

        public static Vector3D Min(Vector3D left, Vector3D right)
        {
            // Picks each component on its own, so the result can differ from both inputs:
            // Min((1,5,0),(2,3,0)) is (1,3,0).
            return new Vector3D(Math.Min(left.X, right.X), Math.Min(left.Y, right.Y), Math.Min(left.Z, right.Z));
        }

        public static Vector3D Max(Vector3D left, Vector3D right)
        {
            return new Vector3D(Math.Max(left.X, right.X), Math.Max(left.Y, right.Y), Math.Max(left.Z, right.Z));
        }

        public bool IsFinite()
        {
            // A component counts as non-finite when it is NaN or either infinity.
            bool xNonFinite = double.IsNaN(this.X) || double.IsInfinity(this.X);
            bool yNonFinite = double.IsNaN(this.Y) || double.IsInfinity(this.Y);
            bool zNonFinite = double.IsNaN(this.Z) || double.IsInfinity(this.Z);
            return !xNonFinite && !yNonFinite && !zNonFinite;
        }

        public static Vector3D Parse(string text)
        {
            try
            {
                Vector3D result = default(Vector3D);
                // Parts after the third are ignored, so "1 2 3 4" parses as (1,2,3).
                var parts = text.Split(Vector3D.Separators);
                result.X = double.Parse(parts[0], NumberFormatInfo.InvariantInfo);
                result.Y = double.Parse(parts[1], NumberFormatInfo.InvariantInfo);
                result.Z = double.Parse(parts[2], NumberFormatInfo.InvariantInfo);
                return result;
            }
            catch
            {
            }
            // Any failure lands here, whether from fewer than three parts, bad numbers, an empty
            // part or null text, and is reported as an ArgumentException that contains the text.
            throw new ArgumentException(StringResolver.Decode(344112012) + text + StringResolver.Decode(344111657));
        }

        public double X;

        public double Y;

        public double Z;
    }
}
