/*
 * xUnit tests of the layout rules behind HexByPanelSize. They cover splitting a length into panels
 * and gaps, hole size as a function of image brightness, pixel reading by ImageCache, and
 * placement of panels and profiles in a tilted facade plane. Expected lengths are worked out by
 * hand from the panel size, the gap and the remainder.
 */
using System.Drawing;
using System.Linq;
using CalviNix.HexByPanelSize;
using Rhino.Geometry;
using Xunit;

namespace CalviNix.Tests
{
    public class PanelRulesTests
    {
        /// <summary>
        /// Absolute length of each segment, T1 − T0, in order.
        /// </summary>
        private static double[] Lengths(System.Collections.Generic.List<IntervalSegment> segments) =>
            segments.Select(s => s.Absolute.T1 - s.Absolute.T0).ToArray();

        /// <summary>
        /// Expected type pattern Fill, Gap, Fill, …; an odd count starts and ends with Fill.
        /// </summary>
        private static SegmentType[] Alternating(int count) =>
            Enumerable.Range(0, count).Select(i => i % 2 == 0 ? SegmentType.Fill : SegmentType.Gap).ToArray();

        [Fact]
        public void DivideSymmetricallyBySize_PutsEqualEdgePanelsAroundWholeOnes()
        {
            // Two whole panels stay in the middle, and the rest is split evenly between the edge
            // panels: (3000 − 2 × 900 − 3 × 20) / 2 = 570.
            var segments = HexByPanelSize.HexByPanelSize.DivideSymmetricallyBySize(3000, 900, 20);

            Assert.Equal(new double[] { 570, 20, 900, 20, 900, 20, 570 }, Lengths(segments));
            Assert.Equal(Alternating(7), segments.Select(s => s.Type).ToArray());
            Assert.Equal(3000, segments.Last().Absolute.T1);
            // Relative intervals are normalized to the whole length, so the last one ends at 1.
            Assert.Equal(1.0, segments.Last().Relative.T1);

            // A length equal to the panel size gives a single Fill and no gaps.
            var whole = HexByPanelSize.HexByPanelSize.DivideSymmetricallyBySize(500, 500, 20).Single();
            Assert.Equal(SegmentType.Fill, whole.Type);
            Assert.Equal(500, whole.Absolute.T1);
        }

        [Fact]
        public void DivideFromStartBySize_PlacesWholePanelsFromTheStart()
        {
            // Остаток после зазора - последний филл
            var tail = HexByPanelSize.HexByPanelSize.DivideFromStartBySize(2000, 500, 20);
            // Three panels and three gaps take 3 × 520 = 1560; the remaining 440 is at least half
            // of 500, so it stays a Fill of its own.
            Assert.Equal(new double[] { 500, 20, 500, 20, 500, 20, 440 }, Lengths(tail));
            Assert.Equal(Alternating(7), tail.Select(s => s.Type).ToArray());

            // Остаток меньше половины панели: последняя панель и остаток делятся на два равных филла
            var split = HexByPanelSize.HexByPanelSize.DivideFromStartBySize(2000, 800, 20);
            // After 800, 20, 800, 20, the remainder is 2000 − 1640 = 360, under 400. The last
            // panel, gap and remainder, 800 + 20 + 360 = 1180, become 580 + 20 + 580.
            Assert.Equal(new double[] { 800, 20, 580, 20, 580 }, Lengths(split));

            // Без остатка - без зазора в конце
            var exact = HexByPanelSize.HexByPanelSize.DivideFromStartBySize(1020, 500, 20);
            // 1020 = 500 + 20 + 500 exactly.
            Assert.Equal(new double[] { 500, 20, 500 }, Lengths(exact));
            Assert.Equal(SegmentType.Fill, exact.Last().Type);
        }

        /// <summary>
        /// The cell is always the same 60 × 60 square. Only the normalized intervals, a 0.5 × 0.5
        /// quarter starting at (u0, v0), and minCut change, so any size difference comes from the
        /// image.
        /// </summary>
        private static Hole HoleAt(double u0, double v0, ImageCache image, double minCut)
        {
            var cell = new Rectangle3d(Plane.WorldXY, new Interval(0, 60), new Interval(0, 60));
            var intervals = new ParamIntervals(new Interval(u0, u0 + 0.5), new Interval(v0, v0 + 0.5));
            return new Hole(cell, new Point2d(0.5, 0.5), intervals, minCut, 60, 4, image);
        }

        [Fact]
        public void Hole_SizeFollowsTheDarknessOfItsPixel_AndUnderMinCutIsSolid()
        {
            // Тёмная только верхняя левая четверть изображения (ось Y изображения направлена вниз)
            using (var bitmap = new Bitmap(10, 10))
            {
                for (int x = 0; x < 10; x++)
                    for (int y = 0; y < 10; y++)
                        bitmap.SetPixel(x, y, x < 5 && y < 5 ? Color.FromArgb(40, 40, 40) : Color.FromArgb(200, 200, 200));
                var image = new ImageCache(bitmap);

                // Quarters: dark covers u 0..0.5 and v 0.5..1 (top left), lightBelow is the
                // bottom-left quarter, and lightRight is the top-right one.
                var dark = HoleAt(0, 0.5, image, 1);
                var lightBelow = HoleAt(0, 0, image, 1);
                var lightRight = HoleAt(0.5, 0.5, image, 1);
                Assert.True(dark.Size > 2 * lightBelow.Size);
                // Both light quarters have the same brightness, so their holes must match exactly.
                Assert.Equal(lightBelow.Size, lightRight.Size);
                Assert.True(lightBelow.Size > 0);
                Assert.Equal(12, dark.Mesh.Vertices.Count);

                // With minCut 20 the light quarter's hole falls under the minimum, so the cell
                // must come out solid.
                var solid = HoleAt(0.5, 0.5, image, 20);
                Assert.Equal(0, solid.Size);
                Assert.Null(solid.InnerGeo);
                Assert.Equal(7, solid.Mesh.Vertices.Count);
                Assert.Equal(3, solid.Mesh.Faces.Count);
            }
        }

        [Fact]
        public void ImageCache_ReadsEachPixelWithItsChannels()
        {
            using (var bitmap = new Bitmap(3, 2))
            {
                // The second colour has alpha 128, and ToArgb compares all four channels, so alpha
                // must survive the cache.
                var colors = new[] { Color.FromArgb(255, 200, 100, 50), Color.FromArgb(128, 10, 20, 30), Color.FromArgb(255, 0, 0, 255) };
                bitmap.SetPixel(0, 0, colors[0]);
                bitmap.SetPixel(2, 1, colors[1]);
                bitmap.SetPixel(1, 1, colors[2]);
                var image = new ImageCache(bitmap);

                Assert.Equal(colors[0].ToArgb(), image.GetPixel(0, 0).ToArgb());
                Assert.Equal(colors[1].ToArgb(), image.GetPixel(2, 1).ToArgb());
                Assert.Equal(colors[2].ToArgb(), image.GetPixel(1, 1).ToArgb());
                // The brightness must equal Color.GetBrightness of the same pixel.
                Assert.Equal(colors[0].GetBrightness(), image.GetBrightnessAt(0, 0));
            }
        }

        [Fact]
        public void HexByPanelSize_PlacesPanelsAndProfilesInTheBoundaryPlane()
        {
            // Вертикальный фасад в плоскости YZ, интервалы не от нуля
            var plane = new Plane(new Point3d(100, 200, 50), new Vector3d(0, 1, 0), new Vector3d(0, 0, 1));
            // Width 1510 − 10 = 1500 and height 995 − (−5) = 1000. The plane's X is world Y and
            // its Y is world Z, so its Z is world X.
            var boundary = new Rectangle3d(plane, new Interval(10, 1510), new Interval(-5, 995));

            var hex = new HexByPanelSize.HexByPanelSize(boundary, 600, 400, 60, 4, 20, 10, 4, null);

            // По ширине 430 | 600 | 430, по высоте 400 | 280 | 280
            Assert.Equal(3, hex.Panels.Count);
            Assert.All(hex.Panels, row => Assert.Equal(3, row.Count));
            // Row 0 is the bottom row: the first panel starts at boundary corner 0, and the last
            // one ends at corner 2.
            Assert.Equal(boundary.Corner(0), hex.Panels[0][0].Boundary[0]);
            Assert.Equal(boundary.Corner(2), hex.Panels[2][2].Boundary[2]);

            // Every outline point and mesh vertex must lie in the facade plane and within its
            // intervals, to 1e-6.
            var points = hex.Panels.SelectMany(row => row).SelectMany(p => p.Boundary.Concat(p.Mesh.Vertices.ToPoint3dArray())).ToList();
            Assert.All(points, p =>
            {
                var v = p - plane.Origin;
                Assert.Equal(0, v * plane.ZAxis, 6);
                Assert.InRange(v * plane.XAxis, 10 - 1e-6, 1510 + 1e-6);
                Assert.InRange(v * plane.YAxis, -5 - 1e-6, 995 + 1e-6);
            });

            // Профили - посередине зазоров на нижней грани, вверх по фасаду на всю высоту
            var profiles = hex.Support.VerticalProfiles;
            // Gap middles: the first panel ends at 10 + 430 = 440, so the gap 440..460 gives 450;
            // the second ends at 1060, so the gap 1060..1080 gives 1070.
            Assert.Equal(new double[] { 450, 1070 }, profiles.Select(p => System.Math.Round((p.Plane.Origin - plane.Origin) * plane.XAxis, 6)));
            Assert.All(profiles, p =>
            {
                // Profiles start on the bottom edge, v = −5, point up along the facade's Y and
                // span its full height of 1000.
                Assert.Equal(-5, (p.Plane.Origin - plane.Origin) * plane.YAxis, 6);
                Assert.Equal(1, p.Plane.ZAxis * plane.YAxis, 6);
                Assert.Equal(1000, p.Height);
            });

            // Без зазора между ячейками и без изображения ячейки полностью открыты: в меше панели остаются только края
            var open = new HexByPanelSize.HexByPanelSize(boundary, 600, 400, 60, 4, 20, 10, 0, null);
            // The hole count does not depend on the cell gap.
            Assert.Equal(hex.Panels[1][1].Holes.Count, open.Panels[1][1].Holes.Count);
            // Against the panel with cell gap 4, each hole must cost at least six faces, and at
            // least one face must remain.
            Assert.InRange(open.Panels[1][1].Mesh.Faces.Count, 1, hex.Panels[1][1].Mesh.Faces.Count - 6 * hex.Panels[1][1].Holes.Count);
        }
    }
}
