using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace CalviNix.HexByPanelSize
{
    /// <summary>
    /// One hexagonal cell: an outer hexagon of fixed radius and an inner opening sized by image
    /// darkness, meshed as the frame between them.
    /// </summary>
    public class Hole
    {
        public Polyline OuterGeo { get; }
        public Polyline InnerGeo { get; }
        public Mesh Mesh { get; }
        public Plane Plane { get; }
        public Point2d Parameter { get; }
        public double Size { get; set; }
        public Hole(Rectangle3d panelBoundary, Point2d localParameter, ParamIntervals intervals, double minCut, double size, double gapBetweenCells, ImageCache image)
        {
            // PointAt takes normalised panel parameters. The plane keeps the world X and Y axes
            // whatever the panel's orientation.
            var centerPlane = new Plane(panelBoundary.PointAt(localParameter.X, localParameter.Y), Vector3d.XAxis, Vector3d.YAxis);
            Plane = centerPlane;

            // В пространстве UV панели
            var globalParameterUV = new Point2d(intervals.UInterval.ParameterAt(localParameter.X), intervals.VInterval.ParameterAt(localParameter.Y));
            Parameter = globalParameterUV;

            // Габарит ячейки
            double cellMaxSize = size * 2.0 / 3.0;

            // Коэффициент разделения ячеек
            double gapFactor = 1.0 - (2.0 * (gapBetweenCells / 2.0) / (Math.Sqrt(3) * cellMaxSize));
            gapFactor = Math.Max(0, gapFactor);

            // Размер ячейки
            double calculatedSize;

            // Размерность изображения
            if (image != null)
            {
                int imageWidth = image.Width;
                int imageHeight = image.Height;

                // Преобразование нормализованных координат в пиксели изображения
                int pixelX = Math.Min(imageWidth - 1, (int)Math.Round(globalParameterUV.X * imageWidth));
                int pixelY = Math.Min(imageHeight - 1, (int)Math.Round((1.0 - globalParameterUV.Y) * imageHeight)); // Ось Y изображения начинается там, где заканчивается ось Y UV ячейки

                // Определените яркости на изображении
                float brightness = image.GetBrightnessAt(pixelX, pixelY);

                // Чем темнее - тем больше будет ячейка
                calculatedSize = (1.0f - brightness) * cellMaxSize * gapFactor;
            }
            else
            {
                calculatedSize = cellMaxSize * gapFactor;
            }

            // Проверка на слишком маленькую ячейку
            if (calculatedSize < minCut)
            {
                Size = 0; // Пропуск
            }
            else
            {
                Size = calculatedSize;
            }

            var outerGeo = Polyline.CreateInscribedPolygon(new Circle(Plane, cellMaxSize), 6);
            OuterGeo = outerGeo;
            // With Size 0 this polygon collapses onto the centre point.
            var innerGeo = Polyline.CreateInscribedPolygon(new Circle(Plane, Size), 6);
            InnerGeo = innerGeo;

            if (Size == 0)
            {
                // Take(6) drops the closing point that repeats the first vertex of the closed
                // polyline.
                Mesh = ConstructSolidHexMesh(outerGeo.Take(6).ToList(), centerPlane.Origin);
                return;
            }

            // Exact equality happens only with no gap and a black pixel or no image; then there is
            // no frame to mesh.
            if (Size != cellMaxSize)
            {
                Mesh = ConstructTypicalHexMesh(outerGeo.Take(6).ToList(), innerGeo.Take(6).ToList());
            }
            else
            {
                Mesh = new Mesh(); // Ячейка полностью открыта
            }
        }
        /// <summary>
        /// Vertices 0–5 are outer and 6–11 inner. Both polygons start at the same angle on the same
        /// plane, so face k joins outer edge k→k+1 to the matching inner edge, forming a ring of
        /// six quads.
        /// </summary>
        private Mesh ConstructTypicalHexMesh(List<Point3d> ePoints, List<Point3d> iPoints)
        {
            var mesh = new Mesh();
            mesh.Vertices.AddVertices(ePoints);
            mesh.Vertices.AddVertices(iPoints);

            for (int k = 0; k < 6; k++)
            {
                int next = (k + 1) % 6;
                // порядок добавления вершин в грань против часовой,
                // но так как ячейка зеркальная, то по часовой
                mesh.Faces.AddFace(k, next, next + 6, k + 6);
            }
            mesh.Normals.ComputeNormals();
            mesh.Compact();
            return mesh;
        }
        /// <summary>
        /// Vertex 0 is the centre and 1–6 are the corners. k = 1, 3, 5 give quads (1,2,3,0),
        /// (3,4,5,0) and (5,6,1,0), which together cover the hexagon.
        /// </summary>
        private Mesh ConstructSolidHexMesh(List<Point3d> hexPoints, Point3d centerPoint)
        {
            var mesh = new Mesh();
            mesh.Vertices.Add(centerPoint);
            mesh.Vertices.AddVertices(hexPoints);

            // Перебираем через одну вершины (2, 4, 6)
            for (int k = 1; k <= 6; k += 2)
            {
                int next = (k % 6) + 1;
                int last = (next % 6) + 1;
                // порядок добавления вершин в грань против часовой,
                // но так как ячейка зеркальная, то по часовой
                mesh.Faces.AddFace(k, next, last, 0);
            }
            mesh.Normals.ComputeNormals();
            mesh.Compact();
            return mesh;
        }
    }
}
