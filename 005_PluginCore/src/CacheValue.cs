/*
 * Integer 2D coordinate: double inputs, optionally scaled first, are rounded to the nearest long,
 * and equality compares X and Y exactly.
 */
using System;

internal struct CacheValue
{
   public long X;
   public long Y;

   public CacheValue(CacheValue other)
   {
      X = other.X;
      Y = other.Y;
   }

   public CacheValue(long x, long y)
   {
      X = x;
      Y = y;
   }

   /// <summary>
   /// Math.Round uses banker's rounding by default, so 2.5 becomes 2 and 3.5 becomes 4.
   /// </summary>
   public CacheValue(double x, double y)
   {
      X = (long)Math.Round(x);
      Y = (long)Math.Round(y);
   }

   public CacheValue(Point2D point)
   {
      X = (long)Math.Round(point.X);
      Y = (long)Math.Round(point.Y);
   }

   /// <summary>
   /// Scaling happens before rounding, so X 3 at scale 100 gives 300, while X 3 at scale 0.5 gives
   /// 1.5, which rounds to 2.
   /// </summary>
   public CacheValue(CacheValue other, double scale)
   {
      X = (long)Math.Round(other.X * scale);
      Y = (long)Math.Round(other.Y * scale);
   }

   public CacheValue(Point2D point, double scale)
   {
      X = (long)Math.Round(point.X * scale);
      Y = (long)Math.Round(point.Y * scale);
   }

   /// <summary>
   /// The match is exact on both coordinates, with no tolerance, because the values are integers.
   /// </summary>
   public static bool operator ==(CacheValue a, CacheValue b)
   {
      if (a.X != b.X)
      {
         return false;
      }
      return a.Y == b.Y;
   }

   public static bool operator !=(CacheValue a, CacheValue b)
   {
      if (a.X != b.X)
      {
         return true;
      }
      return !(a.Y == b.Y);
   }

   public static CacheValue operator +(CacheValue a, CacheValue b)
   {
      return new CacheValue(a.X + b.X, a.Y + b.Y);
   }

   public static CacheValue operator -(CacheValue a, CacheValue b)
   {
      return new CacheValue(a.X - b.X, a.Y - b.Y);
   }

   public override string ToString()
   {
      return string.Format(StringTable.Get(-417500792), X, Y);
   }

   /// <summary>
   /// Null and any non-CacheValue object return false; otherwise the == operator decides.
   /// </summary>
   public override bool Equals(object obj)
   {
      if (obj != null && obj is CacheValue)
      {
         CacheValue other = (CacheValue)obj;
         return this == other;
      }
      return false;
   }

   public override int GetHashCode()
   {
      return 0;
   }
}
