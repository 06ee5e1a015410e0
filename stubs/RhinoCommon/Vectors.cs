// Stand-in for RhinoCommon (Rhino.Geometry): own managed code, only the members that CalviNix calls.
using System;

namespace Rhino.Geometry
{
    public struct Point2d
    {
        public Point2d(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }
        public double Y { get; set; }
    }

    public struct Point3d
    {
        public Point3d(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        public static Point3d operator +(Point3d point, Vector3d vector) => new Point3d(point.X + vector.X, point.Y + vector.Y, point.Z + vector.Z);
        public static Vector3d operator -(Point3d a, Point3d b) => new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static bool operator ==(Point3d a, Point3d b) => a.X == b.X && a.Y == b.Y && a.Z == b.Z;
        public static bool operator !=(Point3d a, Point3d b) => !(a == b);
        public override bool Equals(object obj) => obj is Point3d other && this == other;
        public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 397) ^ (Z.GetHashCode() * 7919);
        public override string ToString() => FormattableString.Invariant($"{X},{Y},{Z}");
    }

    public struct Vector3d
    {
        public Vector3d(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        public static Vector3d XAxis => new Vector3d(1, 0, 0);
        public static Vector3d YAxis => new Vector3d(0, 1, 0);

        public double Length => Math.Sqrt(this * this);

        public bool Unitize()
        {
            double length = Length;
            if (length == 0)
                return false;
            this = this * (1 / length);
            return true;
        }

        public static Vector3d CrossProduct(Vector3d a, Vector3d b) => new Vector3d(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);

        public static double operator *(Vector3d a, Vector3d b) => a.X * b.X + a.Y * b.Y + a.Z * b.Z;
        public static Vector3d operator *(Vector3d vector, double t) => new Vector3d(vector.X * t, vector.Y * t, vector.Z * t);
        public static Vector3d operator +(Vector3d a, Vector3d b) => new Vector3d(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static Vector3d operator -(Vector3d a, Vector3d b) => a + -b;
        public static Vector3d operator -(Vector3d vector) => vector * -1;
    }
}
