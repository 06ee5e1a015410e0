/*
 * Describes one vertical profile: a section curve placed in a plane, with a wall thickness and a
 * height, and turns it into a mesh. GetMesh flattens the section into a polyline, maps it from
 * world XY into Plane, offsets a copy by Thickness within that plane, and places both polylines at
 * the base and again at Height along the plane's Z axis. AddFaces then joins these vertex rings
 * into bottom, top, inner and outer faces, plus two end faces when the section is open.
 */
using Rhino;
using Rhino.Geometry;
using System;

namespace CalviNix.HexByPanelSize
{
    public class VerticalProfile
    {
        /// <summary>
        /// This constructor leaves Section null and Thickness 0. GetMesh requires Section to be
        /// set.
        /// </summary>
        public VerticalProfile(Plane plane, double height) :
            base()
        {
            this.Plane = plane;
            this.Height = height;
        }

        public VerticalProfile(Plane plane, double height, Curve section, double thickness) :
            base()
        {
            this.Plane = plane;
            this.Height = height;
            this.Section = section;
            this.Thickness = thickness;
        }

        public Plane Plane { get; set; }

        public double Height { get; set; }

        public Curve Section { get; set; }

        public double Thickness { get; set; }

        public Mesh GetMesh(double curveToleranceAngle)
        {
            // The angle is only used for sections that are not already polylines, and it must be
            // positive.
            if (curveToleranceAngle <= 0)
            {
                throw new ArgumentException($"Точности аппроксимации должны быть положительными.");
            }

            //-----------------------------------------------------------
            // A) Делаем polyline (по умолчанию через angleTolerance)
            //-----------------------------------------------------------
            Polyline basePolyline = GetBasePolyline(curveToleranceAngle);

            // (B) Размещаем в плоскости (Plane)
            var t = Transform.PlaneToPlane(Plane.WorldXY, Plane);
            // The polyline is built in the section's own coordinates, which are treated as world
            // XY, and is then mapped into Plane.
            basePolyline.Transform(t);

            //-----------------------------------------------------------
            // C) Вычисляем сдвинутую (offset) polyline, 
            //    ориентированную внутрь (inward) на Thickness
            //-----------------------------------------------------------
            Polyline offsetPolyline = GetOffsetPolyline(basePolyline);

            //-----------------------------------------------------------
            // D) Формируем Mesh: внешние точки + внутренние + верх/низ + боковые грани
            //-----------------------------------------------------------
            bool isClosed = Section.IsClosed;
            // For a closed section, the base polyline repeats its first point at the end while the
            // offset drops it. The base therefore loses its last point so both lists match. For
            // example, a closed square gives 5 base points and 4 offset points, leaving n at 4.
            if (isClosed && basePolyline.Count > offsetPolyline.Count)
            {
                basePolyline.RemoveAt(basePolyline.Count - 1);
            }
            // n is the vertex count per ring. An open three-point section gives 12 vertices and 10
            // faces, and a closed square gives 16 vertices and 16 faces.
            int n = basePolyline.Count;

            var mesh = new Mesh();

            // 1) Внешние точки при z=0
            for (int i = 0; i < n; i++)
            {
                // Vertices are interleaved, so base point i sits at index 2i and its offset
                // partner at 2i + 1. AddFaces depends on this layout.
                mesh.Vertices.Add(basePolyline[i]);       // OUTER
                mesh.Vertices.Add(offsetPolyline[i]);     // INNER
            }

            // 2) Внешние/внутренние при z=Height (поднимаем по оси Z)
            Vector3d vOffset = this.Plane.ZAxis * this.Height;

            for (int i = 0; i < n; i++)
            {
                // The top ring repeats the same layout shifted by 2n and raised by Height along
                // the plane's Z axis, not world Z.
                mesh.Vertices.Add(basePolyline[i] + vOffset);     // OUTER z=Height
                mesh.Vertices.Add(offsetPolyline[i] + vOffset);   // INNER z=Height
            }

            // 3) Грани: quad-strip (или цикл, если замкнуто)
            AddFaces(mesh, n, isClosed);

            // A zero angle tolerance separates vertices along creased edges, so the normals
            // computed next do not smooth across the wall's corners.
            mesh.Unweld(0, true);
            mesh.Normals.ComputeNormals();
            mesh.Compact();

            return mesh;
        }

        //-------------------------------------------------------------
        // (A) Получаем основную polyline
        //-------------------------------------------------------------
        private Polyline GetBasePolyline(double angleTol)
        {
            // 1) Пробуем сразу взять как полилинию
            if (Section.TryGetPolyline(out var pl))
            {
                // Обрабатываем, если вдруг незамкнутая, а так и надо...
                if (Section.IsClosed && pl[0] != pl[pl.Count - 1])
                {
                    // Adding the first point again gives closed sections the repeated end point
                    // that GetMesh later trims.
                    pl.Add(pl[0]);
                }
                return pl;
            }

            // 2) Иначе ToPolyline по сегментам с учётом angleTol
            var segments = Section.DuplicateSegments();
            // If the section is not a polyline, each segment is taken as a polyline directly or
            // approximated with ToPolyline using only the angle tolerance. The pieces are then
            // chained into one polyline.
            var combined = new Polyline();
            for (int i = 0; i < segments.Length; i++)
            {
                var seg = segments[i];
                if (!seg.TryGetPolyline(out var plSeg))
                {
                    var pc = seg.ToPolyline(0.0, angleTol, 0.0, 0.0);

                    if (pc == null || !pc.TryGetPolyline(out plSeg))
                    {
                        throw new InvalidOperationException("Не удалось аппроксимировать сегмент в полилинию.");
                    }
                }

                if (i == 0)
                {
                    combined.AddRange(plSeg);
                }
                else
                {
                    // Each later segment starts where the previous one ended, so its first point
                    // is skipped to avoid a duplicate vertex. Segments of 3 and 4 points therefore
                    // yield 6.
                    combined.AddRange(plSeg.GetRange(1, plSeg.Count - 1));
                }


            }

            // Если замкнуто, а первый/последний не совпали, добавляем last=first
            if (Section.IsClosed && combined.Count > 1 && combined[0] != combined[combined.Count - 1])
            {
                combined.Add(combined[0]);
            }

            // Fewer than two points cannot form an edge, so an approximation that yields nothing
            // fails here.
            if (combined.Count < 2)
                throw new InvalidOperationException("Аппроксимированная полилиния слишком короткая.");

            return combined;
        }

        //-------------------------------------------------------------
        // (C) Создаём смещённую polyline (offset) на -Thickness
        //-------------------------------------------------------------
        private Polyline GetOffsetPolyline(Polyline basePl)
        {
            // 1) Делаем PolylineCurve
            var plCurve = new PolylineCurve(basePl);

            // 2) Смещаем
            double tol = RhinoDoc.ActiveDoc?.ModelAbsoluteTolerance ?? 0.01;
            // Offsets within Plane by minus Thickness with sharp corners. The tolerance is the
            // document's absolute tolerance, or 0.01 when no document is active. Anything other
            // than exactly one polyline result throws.
            var offsetCrvs = plCurve.Offset(
                plane: this.Plane,
                distance: -this.Thickness,
                tol,
                CurveOffsetCornerStyle.Sharp
            );

            if (offsetCrvs == null || offsetCrvs.Length != 1)
            {
                throw new InvalidOperationException("Смещение дало 0 или >1 кривых.");
            }

            // 3) Снова в Polyline
            if (!offsetCrvs[0].TryGetPolyline(out var outPl))
            {
                throw new InvalidOperationException("Кривая-смещение не является полилинией.");
            }

            // Если basePl.IsClosed => убираем дубликат конечной точки
            if (this.Section.IsClosed && outPl[0] == outPl[outPl.Count - 1])
            {
                outPl.RemoveAt(outPl.Count - 1);
            }
            // Offset vertex i must pair with base vertex i. A closed base of 5 points, whose last
            // repeats the first, needs 4 offset points, and an open base of 4 needs 4. Any other
            // count throws rather than producing mismatched faces.
            int needed = (this.Section.IsClosed)
                            ? (basePl.Count - 1)  // basePl содержит дубликат конечной точки
                            : basePl.Count;

            if (outPl.Count != needed)
            {
                throw new InvalidOperationException(
                    $"При смещении поменялось число узлов: ожидалось {needed}, получилось {outPl.Count}.");
            }

            return outPl;
        }

        /// <summary>
        /// Adds, for each segment from i to i + 1, a bottom and a top face across the thickness,
        /// then an inner and an outer wall between base and top. Closed sections use n segments,
        /// with the last one wrapping to vertex 0 through the modulo. Open sections use n − 1, so
        /// the modulo never wraps.
        /// </summary>
        private void AddFaces(Mesh mesh, int n, bool isClosed)
        {
            // Индексы вершин при z=0: [0..(2n-1)], при z=Height: [2n..(4n-1)]
            int offsetIndex = 2 * n;

            // 1) Нижняя грань (z=0): либо цикл (n), либо strip (n-1)
            int limit = isClosed ? n : (n - 1);
            for (int i = 0; i < limit; i++)
            {
                // сегмент [i..i+1]
                int iNext = (i + 1) % n;

                // внешние
                int A = 2 * i;
                // For i = 1 in a ring of 4: A is 2, B is 4, R is 3 and S is 5, giving an
                // outer-to-inner quad across the bottom ring.
                int B = 2 * iNext;

                // внутренние (уже смещены на -Thickness)
                int S = B + 1;
                int R = A + 1;

                // Вершины идут OUTER_i -> INNER_i -> OUTER_{i+1} -> INNER_{i+1} -> ...
                mesh.Faces.AddFace(B, A, R, S);
            }

            // 2) Верхняя грань (z=Height)
            for (int i = 0; i < limit; i++)
            {
                int iNext = (i + 1) % n;

                int A = offsetIndex + (2 * i);
                int B = offsetIndex + (2 * iNext);
                int S = B + 1;
                int R = A + 1;

                // Top faces list their corners in the opposite turn to the bottom ones (A,B,S,R
                // against B,A,R,S), so the two rings face opposite ways.
                mesh.Faces.AddFace(A, B, S, R);
            }

            // 3) Боковые грани между z=0 и z=Height
            // INNER:
            for (int i = 0; i < limit; i++)
            {
                int iNext = (i + 1) % n;

                int R = 2 * i + 1;
                int S = 2 * iNext + 1;

                // The inner and outer walls also use opposite vertex orders, so they face away
                // from each other.
                mesh.Faces.AddFace(S, R, offsetIndex + R, offsetIndex + S);
            }

            // OUTER:
            for (int i = 0; i < limit; i++)
            {
                int iNext = (i + 1) % n;

                int A = 2 * i;
                int B = 2 * iNext;

                mesh.Faces.AddFace(A, B, offsetIndex + B, offsetIndex + A);
            }


            // Торцы - на закрытом профиле не нужны.
            if (!isClosed)
            {
                // начало профиля
                mesh.Faces.AddFace(1, 0, offsetIndex, offsetIndex + 1);

                // конец профиля
                int lastSeg = n - 1;
                // Open sections are closed by end walls across the thickness: one at index pair
                // 0/1, and one at the last pair, 2(n − 1) and 2(n − 1) + 1.
                int AA = 2 * lastSeg;
                int RR = AA + 1;
                mesh.Faces.AddFace(AA, RR, offsetIndex + RR, offsetIndex + AA);
            }
        }
    }
}
