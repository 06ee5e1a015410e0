// Stand-in for RhinoCommon (Rhino.Collections, Rhino.Geometry): own managed code, only the members that CalviNix calls.
// Polylines are the only curves of the stand-in.
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace Rhino.Collections
{
    public class Point3dList : List<Point3d>
    {
        public Point3dList()
        {
        }

        public Point3dList(IEnumerable<Point3d> collection) : base(collection)
        {
        }

        public void Transform(Transform xform)
        {
            for (int i = 0; i < Count; i++)
                this[i] = xform * this[i];
        }
    }
}

namespace Rhino.Geometry
{
    public class Polyline : Rhino.Collections.Point3dList
    {
        public Polyline()
        {
        }

        public Polyline(IEnumerable<Point3d> collection) : base(collection)
        {
        }

        public bool IsClosed => Count >= 4 && this[0] == this[Count - 1];

        // Вершины на окружности против часовой стрелки вокруг её Z, первая - на оси X, в конце снова первая
        public static Polyline CreateInscribedPolygon(Circle circle, int sideCount)
        {
            if (!circle.IsValid)
                return null;

            var polyline = new Polyline();
            for (int i = 0; i <= sideCount; i++)
            {
                double angle = 2 * Math.PI * (i % sideCount) / sideCount;
                polyline.Add(circle.Plane.PointAt(circle.Radius * Math.Cos(angle), circle.Radius * Math.Sin(angle)));
            }
            return polyline;
        }
    }

    public enum CurveOffsetCornerStyle
    {
        Sharp = 1
    }

    public abstract class Curve
    {
        public abstract bool IsClosed { get; }
        public abstract bool TryGetPolyline(out Polyline polyline);
        public abstract Curve[] DuplicateSegments();
        public abstract PolylineCurve ToPolyline(double tolerance, double angleTolerance, double minimumLength, double maximumLength);
        public abstract Curve DuplicateCurve();
        public abstract Curve[] Offset(Plane plane, double distance, double tolerance, CurveOffsetCornerStyle cornerStyle);
    }

    public class PolylineCurve : Curve
    {
        private readonly Polyline points;

        public PolylineCurve(IEnumerable<Point3d> points)
        {
            this.points = new Polyline(points);
        }

        public override bool IsClosed => points.IsClosed;

        public override bool TryGetPolyline(out Polyline polyline)
        {
            polyline = new Polyline(points);
            return true;
        }

        public override Curve[] DuplicateSegments() =>
            Enumerable.Range(0, points.Count - 1).Select(i => (Curve)new PolylineCurve(points.GetRange(i, 2))).ToArray();

        /// <summary>
        /// All four arguments are ignored, and the points are copied as they are; in RhinoCommon
        /// they bound the approximation, and a positive maximumLength splits longer segments.
        /// </summary>
        public override PolylineCurve ToPolyline(double tolerance, double angleTolerance, double minimumLength, double maximumLength) => new PolylineCurve(points);

        public override Curve DuplicateCurve() => new PolylineCurve(points);

        // Каждый сегмент сдвигается в плоскости на |distance|, соседние сходятся в точке пересечения (острые углы).
        // Замкнутая кривая: distance > 0 - наружу, < 0 - внутрь при любом обходе; открытая: > 0 - вправо, если смотреть с Z плоскости.
        public override Curve[] Offset(Plane plane, double distance, double tolerance, CurveOffsetCornerStyle cornerStyle)
        {
            // Tolerance and cornerStyle are ignored, and corners always come out sharp;
            // RhinoCommon honours the other corner styles.
            var uv = points.Select(p => new Vector3d((p - plane.Origin) * plane.XAxis, (p - plane.Origin) * plane.YAxis, 0)).ToList();
            int m = uv.Count - 1;
            var dirs = Enumerable.Range(0, m).Select(i => { var d = uv[i + 1] - uv[i]; d.Unitize(); return d; }).ToList();
            Vector3d Right(int i) => new Vector3d(dirs[i].Y, -dirs[i].X, 0) * distance;

            // Обход против часовой стрелки: снаружи - справа
            if (IsClosed && Enumerable.Range(0, m).Sum(i => Vector3d.CrossProduct(uv[i], uv[i + 1]).Z) < 0)
                distance = -distance;

            var result = new Polyline();
            for (int k = 0; k <= m; k++)
            {
                int next = IsClosed && k == m ? 0 : Math.Min(k, m - 1);
                int prev = k > 0 ? k - 1 : IsClosed ? m - 1 : 0;
                Vector3d a = uv[k] + Right(prev), b = uv[k] + Right(next);
                double cross = Vector3d.CrossProduct(dirs[prev], dirs[next]).Z;
                var q = Math.Abs(cross) < 1e-12 ? b : a + dirs[prev] * (Vector3d.CrossProduct(b - a, dirs[next]).Z / cross);
                result.Add(plane.PointAt(q.X, q.Y));
            }
            return new Curve[] { new PolylineCurve(result) };
        }
    }
}
