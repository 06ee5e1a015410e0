/*
 * Builds one rectangular panel pierced by a staggered grid of holes and meshes the material around
 * them. The constructor works out how many hole centres fit across and up the rectangle with equal
 * margins, creates a Hole for each centre, and collects each hole's mesh. It also adds quad
 * patches, made by the three private helpers, that fill the band between the outermost holes and
 * the rectangle's edges. All pieces are appended into one mesh and welded. Transform later moves
 * the outline, the hole curves and the mesh together, in place.
 */
using Grasshopper;
using Rhino;
using Rhino.Collections;
using Rhino.Geometry;
using Rhino.Geometry.Collections;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalviNix.HexByPanelSize
{
    public class Panel
    {
        public Polyline Boundary { get; }

        public List<Polyline> Holes { get; }

        public Mesh Mesh { get; }



        public Panel(Rectangle3d boundary, ParamIntervals intervals, double hStep, double minCut, double offset, double gapBetweenCells, ImageCache image)
        {
            double cosValueOfAngle = Math.Cos(Math.PI / 6); // Cos(30°)

            // Row pitch is hStep / cos30° / 2, and vStepCalc divides that by cos30° once more.
            // With hStep 100 these come to about 57.735 and 66.667.
            double heightStep = hStep / cosValueOfAngle / 2;
            var vStep = heightStep;
            var vStepCalc = vStep / cosValueOfAngle ;

            // This is the room left for hole centres after the user offset and a reserve on each
            // side. With width 1000 and offset 10, freeWidth is about 846.667.
            double freeWidth = boundary.Width - (offset + vStepCalc) * 2;
            double freeHeight = boundary.Height - (offset + vStep) * 2;

            // There is one more centre than whole steps fit: 846.667 / 100 floors to 8, giving 9
            // columns. A negative free size gives zero or fewer columns, and the loops then create
            // no holes.
            var xCount = Math.Floor(freeWidth / hStep) + 1;
            var yCount = Math.Floor(freeHeight / heightStep) + 1;

            // The leftover space is split evenly so the grid is centred: (1000 − 133.333 − 800) /
            // 2 = 33.333. That makes xOffset 100, so centres run from 100 to 900 with a 100 margin
            // on each side.
            var xStep = (boundary.Width - (vStepCalc * 2) - (hStep * (xCount - 1))) / 2;
            var yStep = (boundary.Height - (vStep * 2) - (heightStep * (yCount - 1))) / 2;

            var xOffset = vStepCalc + xStep;
            var yOffset = vStep + yStep;

            List<Mesh> meshList = new List<Mesh>();
            var holeListMatrix = new List<List<Hole>>();

            // Even rows take columns 0, 2, 4… and odd rows take 1, 3, 5…, so neighbouring rows are
            // shifted by one column step.
            for (int i = 0; i < yCount; i++)
            {
                var holeList = new List<Hole>();
                if (i % 2 == 0) // Is even
                {
                    for (int j = 0; j < xCount; j += 2)
                    {
                        var center = new Point2d(j * hStep + xOffset, i * heightStep + yOffset);
                        // Hole receives its centre as fractions of the rectangle's width and
                        // height, not as coordinates.
                        var centerParameters = new Point2d(center.X / boundary.Width, center.Y / boundary.Height);
                        Hole hole = new Hole(boundary, centerParameters, intervals, minCut, hStep, gapBetweenCells, image);
                        holeList.Add(hole);

                        // The patches below close the band between the outer holes and the
                        // rectangle. GetXaxisMesh runs out to the left or right edge, GetYaxisMesh
                        // to the bottom or top edge, and GetCorner fills the corner rectangles.
                        // Going by the pairs used, OuterGeo[3] faces the left edge, [0] the right
                        // edge, [4] and [5] the bottom, and [1] and [2] the top.
                        if (j == 0) // Is first in row
                        {
                            meshList.Add(GetXaxisMesh(hole.OuterGeo[4], hole.OuterGeo[3], boundary.X.T0));
                            meshList.Add(GetXaxisMesh(hole.OuterGeo[3], hole.OuterGeo[2], boundary.X.T0));
                        }
                        meshList.Add(hole.Mesh);

                        // On even rows, j only reaches xCount − 1 when xCount is odd. When xCount
                        // is even, that last column belongs to the odd rows.
                        if (j == xCount - 1) // Is last in row
                        {
                            meshList.Add(GetXaxisMesh(hole.OuterGeo[0], hole.OuterGeo[5], boundary.X.T1));
                            meshList.Add(GetXaxisMesh(hole.OuterGeo[1], hole.OuterGeo[0], boundary.X.T1));
                        }

                        if (j == 0 && i == 0)
                        {
                            meshList.Add(GetYaxisMesh(hole.OuterGeo[5], hole.OuterGeo[4], boundary.Y.T0));
                            meshList.Add(GetYaxisMesh(hole.OuterGeo[0], hole.OuterGeo[5], boundary.Y.T0));
                        }

                        // In the bottom row, the first hole gets patches under edges 5–4 and 0–5.
                        // Interior holes get patches under 4–3, 5–4 and 0–5, and the last hole
                        // under 4–3 and 5–4.
                        if (j != 0 && j != xCount - 1 && i == 0)
                        {
                            meshList.Add(GetYaxisMesh(hole.OuterGeo[4], hole.OuterGeo[3], boundary.Y.T0));
                            meshList.Add(GetYaxisMesh(hole.OuterGeo[5], hole.OuterGeo[4], boundary.Y.T0));
                            meshList.Add(GetYaxisMesh(hole.OuterGeo[0], hole.OuterGeo[5], boundary.Y.T0));
                        }

                        if (j == xCount - 1 && i == 0)
                        {
                            meshList.Add(GetYaxisMesh(hole.OuterGeo[4], hole.OuterGeo[3], boundary.Y.T0));
                            meshList.Add(GetYaxisMesh(hole.OuterGeo[5], hole.OuterGeo[4], boundary.Y.T0));
                        }

                        // The last two rows both border the top edge, so both get a patch from
                        // edge 2–1 up to Y.T1. Only the very last row also fills edges 3–2 and
                        // 1–0.
                        if (i == yCount - 1 || i == yCount - 2)
                        {
                            meshList.Add(GetYaxisMesh(hole.OuterGeo[2], hole.OuterGeo[1], boundary.Y.T1));
                        }

                        if (j != 0 && i == yCount - 1)
                        {
                            meshList.Add(GetYaxisMesh(hole.OuterGeo[3], hole.OuterGeo[2], boundary.Y.T1));
                        }

                        if (j != xCount - 1 && i == yCount - 1)
                        {
                            meshList.Add(GetYaxisMesh(hole.OuterGeo[1], hole.OuterGeo[0], boundary.Y.T1));
                        }

                        if (j == 0 && i == 0)
                        {
                            // Corner patches are axis-aligned rectangles between two points. The
                            // bottom-left one spans from the rectangle's corner to OuterGeo[4].
                            meshList.Add(GetCorner(new Point3d(boundary.X.T0, boundary.Y.T0, 0), hole.OuterGeo[4]));
                        }

                        // Odd rows never have j == 0, so the top-left corner comes only from the
                        // even row among the last two.
                        if (j == 0 && (i == yCount - 1 || i == yCount - 2))
                        {
                            meshList.Add(GetCorner(new Point3d(boundary.X.T0, hole.OuterGeo[2].Y, 0), new Point3d(hole.OuterGeo[2].X, boundary.Y.T1, 0)));
                        }

                        if (i == 0 && j == xCount - 1)
                        {
                            meshList.Add(GetCorner(new Point3d(hole.OuterGeo[5].X, boundary.Y.T0, 0), new Point3d(boundary.X.T1, hole.OuterGeo[5].Y, 0)));
                        }

                        if (j == xCount - 1 && (i == yCount - 1 || i == yCount - 2))
                        {
                            meshList.Add(GetCorner(hole.OuterGeo[1], new Point3d(boundary.X.T1, boundary.Y.T1, 0)));
                        }
                    }
                }
                else
                {
                    for (int j = 1; j < xCount; j += 2)
                    {
                        var center = new Point2d(j * hStep + xOffset, i * heightStep + yOffset);
                        var centerParameters = new Point2d(center.X / boundary.Width, center.Y / boundary.Height);
                        Hole hole = new Hole(boundary, centerParameters, intervals, minCut, hStep, gapBetweenCells, image);
                        holeList.Add(hole);
                        meshList.Add(hole.Mesh);

                        if (j == xCount - 1)// Is last in row
                        {
                            meshList.Add(GetXaxisMesh(hole.OuterGeo[0], hole.OuterGeo[5], boundary.X.T1));
                            meshList.Add(GetXaxisMesh(hole.OuterGeo[1], hole.OuterGeo[0], boundary.X.T1));
                        }


                        // In odd rows, only row 1 borders the bottom band, through its edge 5–4.
                        if (i == 1)
                        {
                            meshList.Add(GetYaxisMesh(hole.OuterGeo[5], hole.OuterGeo[4], boundary.Y.T0));
                        }

                        if (i == yCount - 1)
                        {
                            meshList.Add(GetYaxisMesh(hole.OuterGeo[3], hole.OuterGeo[2], boundary.Y.T1));
                        }

                        if (i == yCount - 1 || i == yCount - 2)
                        {
                            meshList.Add(GetYaxisMesh(hole.OuterGeo[2], hole.OuterGeo[1], boundary.Y.T1));
                        }

                        if (i == yCount - 1 && j != xCount - 1)
                        {
                            meshList.Add(GetYaxisMesh(hole.OuterGeo[1], hole.OuterGeo[0], boundary.Y.T1));
                        }

                        if (i == 1 && j == xCount - 1)
                        {
                            meshList.Add(GetCorner(new Point3d(hole.OuterGeo[5].X, boundary.Y.T0, 0), new Point3d(boundary.X.T1, hole.OuterGeo[5].Y, 0)));
                        }

                        if (j == xCount - 1 && (i == yCount - 1 || i == yCount - 2))
                        {
                            meshList.Add(GetCorner(hole.OuterGeo[1], new Point3d(boundary.X.T1, boundary.Y.T1, 0)));
                        }
                    }
                }

                holeListMatrix.Add(holeList);
            }

            // Boundary keeps the full rectangle outline, and Holes lists each hole's InnerGeo row
            // by row.
            Boundary = boundary.ToPolyline();
            Holes = holeListMatrix.SelectMany(h => h).Select(h => h.InnerGeo).ToList();

            var mesh = new Mesh();
            mesh.Append(meshList);

            // CombineIdentical merges coincident vertices of the separate pieces so their shared
            // edges connect. Compact then drops unused elements.
            mesh.Vertices.CombineIdentical(true, true);
            mesh.Normals.ComputeNormals();
            mesh.Compact();

            Mesh = mesh;
        }

        /// <summary>
        /// Moves the outline, every non-null hole and the mesh in place. The getters return these
        /// same objects, so callers already holding them see the change.
        /// </summary>
        internal void Transform(Transform transform)
        {
            Boundary.Transform(transform);
            Holes.Where(h => h != null).ToList().ForEach(h => h.Transform(transform));
            Mesh.Transform(transform);
        }

        /// <summary>
        /// Builds one flat quad whose opposite corners are point1 and point2 and whose sides follow
        /// the X and Y axes. The two added corners are placed at z 0.
        /// </summary>
        private Mesh GetCorner(Point3d point1, Point3d point2)
        {
            var cornerMesh = new Mesh();
            cornerMesh.Vertices.AddVertices(new List<Point3d>()
            {
                point1,
                new Point3d(point2.X, point1.Y, 0),
                point2,
                new Point3d(point1.X, point2.Y, 0),
            });
            cornerMesh.Faces.AddFace(0, 1, 2, 3);
            cornerMesh.Normals.ComputeNormals();

            return cornerMesh;
        }

        /// <summary>
        /// Joins the edge firstPoint–secondPoint to the vertical line x = xValue, keeping each
        /// point's Y. For example, (30,40) and (30,60) with xValue 0 give the rectangle 0..30 by
        /// 40..60. Swapping the two points reverses the face.
        /// </summary>
        private Mesh GetXaxisMesh(Point3d firstPoint, Point3d secondPoint, double xValue)
        {
            var xAxisMesh = new Mesh();
            xAxisMesh.Vertices.AddVertices(new List<Point3d>()
            {
                firstPoint,
                secondPoint,
                new Point3d(xValue, secondPoint.Y, 0),
                new Point3d(xValue, firstPoint.Y, 0)
            });
            xAxisMesh.Faces.AddFace(0, 1, 2, 3);
            xAxisMesh.Normals.ComputeNormals();

            return xAxisMesh;
        }

        /// <summary>
        /// Works like GetXaxisMesh but extends the edge to the horizontal line y = yValue, keeping
        /// each point's X.
        /// </summary>
        private Mesh GetYaxisMesh(Point3d firstPoint, Point3d secondPoint, double yValue)
        {
            var yAxisMesh = new Mesh();
            yAxisMesh.Vertices.AddVertices(new List<Point3d>()
            {
                firstPoint,
                secondPoint,
                new Point3d(secondPoint.X, yValue, 0),
                new Point3d(firstPoint.X, yValue, 0),
            });
            yAxisMesh.Faces.AddFace(0, 1, 2, 3);
            yAxisMesh.Normals.ComputeNormals();

            return yAxisMesh;
        }
    }
}
