// Stand-in for RhinoCommon (Rhino.Geometry): own managed code, only the members that CalviNix calls.
using System;

namespace Rhino.Geometry
{
    public struct Plane
    {
        // Ортонормированный репер: X по xDirection, Z = X × yDirection, Y = Z × X
        public Plane(Point3d origin, Vector3d xDirection, Vector3d yDirection)
        {
            var x = xDirection;
            x.Unitize();
            var z = Vector3d.CrossProduct(x, yDirection);
            z.Unitize();
            Origin = origin;
            XAxis = x;
            YAxis = Vector3d.CrossProduct(z, x);
            ZAxis = z;
        }

        public static Plane WorldXY => new Plane(new Point3d(0, 0, 0), Vector3d.XAxis, Vector3d.YAxis);

        public Point3d Origin { get; set; }
        public double OriginX => Origin.X;
        public double OriginY => Origin.Y;
        public double OriginZ => Origin.Z;
        public Vector3d XAxis { get; set; }
        public Vector3d YAxis { get; set; }
        public Vector3d ZAxis { get; set; }

        public Point3d PointAt(double u, double v) => Origin + XAxis * u + YAxis * v;
    }

    public struct Interval
    {
        public Interval(double t0, double t1)
        {
            T0 = t0;
            T1 = t1;
        }

        public double T0 { get; set; }
        public double T1 { get; set; }
        public double Mid => (T0 + T1) / 2;
        public double Length => T1 - T0;

        public double ParameterAt(double normalizedParameter) => T0 + normalizedParameter * Length;

        public Interval NormalizedIntervalAt(Interval intervalParameter) =>
            new Interval((intervalParameter.T0 - T0) / Length, (intervalParameter.T1 - T0) / Length);
    }

    // Заменитель хранит две плоскости: PlaneToPlane - единственное преобразование, которое строит проект
    public struct Transform
    {
        private Plane from;
        private Plane to;

        public static Transform PlaneToPlane(Plane plane0, Plane plane1) => new Transform { from = plane0, to = plane1 };

        public static Point3d operator *(Transform m, Point3d p)
        {
            var v = p - m.from.Origin;
            return m.to.Origin + m.to.XAxis * (v * m.from.XAxis) + m.to.YAxis * (v * m.from.YAxis) + m.to.ZAxis * (v * m.from.ZAxis);
        }
    }

    public struct Circle
    {
        public Circle(Plane plane, double radius)
        {
            Plane = plane;
            Radius = radius;
        }

        public Plane Plane { get; set; }
        public double Radius { get; set; }
        /// <summary>
        /// Only the radius is checked here; RhinoCommon also requires a valid plane.
        /// </summary>
        public bool IsValid => Radius > 0;
    }

    public struct Rectangle3d
    {
        public Rectangle3d(Plane plane, Interval xSize, Interval ySize)
        {
            Plane = plane;
            X = xSize;
            Y = ySize;
        }

        public Plane Plane { get; set; }
        public Interval X { get; set; }
        public Interval Y { get; set; }
        public double Width => Math.Abs(X.Length);
        public double Height => Math.Abs(Y.Length);

        // 0 = (X.T0, Y.T0), 1 = (X.T1, Y.T0), 2 = (X.T1, Y.T1), 3 = (X.T0, Y.T1)
        public Point3d Corner(int index) => Plane.PointAt(index == 0 || index == 3 ? X.T0 : X.T1, index < 2 ? Y.T0 : Y.T1);

        // Нормализованные параметры по ширине и высоте
        public Point3d PointAt(double x, double y) => Plane.PointAt(X.ParameterAt(x), Y.ParameterAt(y));

        // Начало плоскости переносится в origin, интервалы сдвигаются так, что прямоугольник остаётся на месте
        public void RecenterPlane(Point3d origin)
        {
            var plane = Plane;
            var shift = origin - plane.Origin;
            double u = shift * plane.XAxis, v = shift * plane.YAxis;
            plane.Origin = origin;
            Plane = plane;
            X = new Interval(X.T0 - u, X.T1 - u);
            Y = new Interval(Y.T0 - v, Y.T1 - v);
        }

        public Polyline ToPolyline() => new Polyline(new[] { Corner(0), Corner(1), Corner(2), Corner(3), Corner(0) });
    }
}
