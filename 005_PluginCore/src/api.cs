/*
 * Holds a mutable two-coordinate point of doubles, built from another point, a CacheValue or raw
 * numbers with optional scaling, and treats two points as equal when FloatMath.IsZero accepts both
 * coordinate differences.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using PluginCore.RPC;
using SetupWizard;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;

internal struct Point2D
{
    public double X;
    public double Y;
    public Point2D(Point2D point)
    {
        X = point.X;
        Y = point.Y;
    }
    public Point2D(CacheValue value)
    {
        X = value.X;
        Y = value.Y;
    }
    public Point2D(Point2D point, double scale)
    {
        X = point.X * scale;
        Y = point.Y * scale;
    }
    public Point2D(CacheValue value, double scale)
    {
        X = value.X * scale;
        Y = value.Y * scale;
    }
    public Point2D(long x, long y)
    {
        X = x;
        Y = y;
    }
    public Point2D(double x, double y)
    {
        X = x;
        Y = y;
    }
    public string ToFormattedString(int precision)
    {
        // Doubled braces survive as literal braces, so precision 2 yields the format {0:F2},{1:F2}
        // and the point (1.5, 2) prints as 1.50,2.00 under a dot-decimal culture.
        string format = string.Format(@"{{0:F{0}}},{{1:F{1}}}", precision, precision);
        return string.Format(format, X, Y);
    }
    public static bool operator ==(Point2D left, Point2D right)
    {
        if (FloatMath.IsZero(left.X - right.X)){
        return FloatMath.IsZero(left.Y - right.Y);
        }
        return false;
    }
    public static bool operator !=(Point2D left, Point2D right)
    {
        if (FloatMath.IsZero(left.X - right.X)){
        return !FloatMath.IsZero(left.Y - right.Y);
        }
        return true;
    }
    public override bool Equals(object obj)
    {
        if (obj != null && obj is Point2D){
            Point2D other = (Point2D)obj;
            return this == other;
        }
        return false;
    }
    public void Negate()
    {
        // Flips both signs in place; because this is a struct, only the variable it is called on
        // changes.
        X = -X;
        Y = -Y;
    }
    public override int GetHashCode()
    {
        // Every point hashes alike, which stays consistent with an equality decided by
        // FloatMath.IsZero rather than by exact values.
        return 0;
    }
}
