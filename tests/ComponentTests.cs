/*
 * xUnit tests that drive both components through Solve on a 1220 × 600 facade in WorldXY and check
 * their outputs and error messages. SupportComponent is always fed the support that
 * HexByPanelSizeComponent produced, so the two are tested as a chain. One test writes a two-tone
 * image to the temp folder, because the panel component takes a file path.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using CalviNix.HexByPanelSize;
using CalviNix.HexByPanelSize.Goo;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Rhino.Geometry;
using Xunit;

namespace CalviNix.Tests
{
    public class ComponentTests
    {
        // Два столбца панелей 600 × 600 с зазором 20 между ними
        private static readonly Rectangle3d Facade = new Rectangle3d(Plane.WorldXY, new Interval(0, 1220), new Interval(0, 600));

        /// <summary>
        /// Arguments follow the input order: height 600, step 60, min cut 4, gap 20, offset 10 and
        /// cell gap 4 are fixed, and only width and image vary. The facade width is 600 + 20 + 600
        /// = 1220.
        /// </summary>
        private static object[] SolvePanels(double panelWidth, string imagePath = null) =>
            new HexByPanelSizeComponent().Solve(Facade, panelWidth, 600.0, 60.0, 4.0, 20.0, 10.0, 4.0, imagePath);

        /// <summary>
        /// The distance between hole vertices 0 and 3 stands for hole size; the tests only compare
        /// holes with each other.
        /// </summary>
        private static double HoleSize(Polyline hole) => (hole[0] - hole[3]).Length;

        [Fact]
        public void PluginInfo_NamesThePluginAndItsAssemblyVersion()
        {
            var info = new CalviNixInfo();
            Assert.Equal("CalviNix", info.Name);
            // The expected version is read from the plugin assembly, so the test needs no change
            // when the version changes.
            Assert.Equal(typeof(CalviNixInfo).Assembly.GetName().Version.ToString(), info.AssemblyVersion);
        }

        [Fact]
        public void HexByPanelSizeComponent_GivesABranchPerPanelAndLargerHolesWhereTheImageIsDark()
        {
            // The 100 px wide image is dark (40) on its left half and light (200) on its right
            // half, so the left panel lies over dark pixels.
            string path = Path.Combine(Path.GetTempPath(), "calvinix-left-dark.png");
            using (var bitmap = new Bitmap(100, 10))
            {
                for (int x = 0; x < 100; x++)
                    for (int y = 0; y < 10; y++)
                        bitmap.SetPixel(x, y, x < 50 ? Color.FromArgb(40, 40, 40) : Color.FromArgb(200, 200, 200));
                bitmap.Save(path, ImageFormat.Png);
            }

            var component = new HexByPanelSizeComponent();
            var result = component.Solve(Facade, 600.0, 600.0, 60.0, 4.0, 20.0, 10.0, 4.0, path);

            // No error messages means all inputs were accepted.
            Assert.Empty(component.RuntimeMessages(GH_RuntimeMessageLevel.Error));
            var outlines = (DataTree<Polyline>)result[0];
            var holes = (DataTree<Polyline>)result[1];
            var meshes = (DataTree<Mesh>)result[2];
            var branches = new[] { new GH_Path(0, 0), new GH_Path(0, 1) };
            // The comparison is ordered: one row with two columns gives {0;0} and then {0;1}.
            Assert.Equal(branches, outlines.Paths);
            Assert.Equal(branches, meshes.Paths);
            // The second outline starts after the first panel and the gap: 600 + 20 = 620.
            Assert.Equal(620, outlines.Branch(branches[1])[0][0].X);

            var left = holes.Branch(branches[0]).Select(HoleSize).ToList();
            var right = holes.Branch(branches[1]).Select(HoleSize).ToList();
            // Both panels have the same cell grid, so only hole size may differ.
            Assert.Equal(left.Count, right.Count);
            // Dark pixels must give holes more than twice as large as light ones.
            Assert.True(left.Min() > 2 * right.Max());

            var support = ((SupportGoo)result[3]).Value;
            // One gap lies between two panels, so there is one profile, in the middle of the gap
            // from 600 to 620.
            Assert.Equal(610, support.VerticalProfiles.Single().Plane.OriginX);
        }

        [Fact]
        public void SupportComponent_MeshesEveryProfileFromTheSection()
        {
            var support = (SupportGoo)SolvePanels(600)[3];
            // Closed section: a 40 × 30 rectangle. Open section: the same rectangle without its
            // top side.
            var closed = new PolylineCurve(new[] { new Point3d(-20, 0, 0), new Point3d(20, 0, 0), new Point3d(20, 30, 0), new Point3d(-20, 30, 0), new Point3d(-20, 0, 0) });
            var open = new PolylineCurve(new[] { new Point3d(-20, 30, 0), new Point3d(-20, 0, 0), new Point3d(20, 0, 0), new Point3d(20, 30, 0) });

            var component = new SupportComponent();
            var meshes = ((IEnumerable<Mesh>)component.Solve(support, closed, 3.0)[0]).ToList();

            var points = meshes.Single().Vertices.ToPoint3dArray();
            Assert.Equal(0, points.Min(p => p.Y), 9);
            Assert.Equal(600, points.Max(p => p.Y), 9);
            // The section X range of −20..20 lands at 590..630 around the profile at 610, and Y
            // spans the 600 facade height.
            Assert.Equal(590, points.Min(p => p.X), 9);
            Assert.Equal(630, points.Max(p => p.X), 9);
            // Стенка толщиной 3 внутрь сечения
            Assert.Contains(points, p => System.Math.Abs(p.X - 593) < 1e-9);
            // Closed section: 4 segments × 4 faces = 16, with no end caps.
            Assert.Equal(16, meshes[0].Faces.Count);
            // The support that was passed in keeps no section, because the component changed only
            // its duplicate.
            Assert.Null(support.Value.VerticalProfiles[0].Section);

            // Открытое сечение получает торцы: 3 сегмента × 4 грани + 2
            var openMesh = ((IEnumerable<Mesh>)component.Solve(support, open, 3.0)[0]).Single();
            Assert.Equal(14, openMesh.Faces.Count);
        }

        [Fact]
        public void Components_ReportWrongInputsAsErrorMessages()
        {
            var panels = new HexByPanelSizeComponent();
            // Panel width 0 must produce exactly this one error, and all four outputs stay null.
            var result = panels.Solve(Facade, 0.0, 600.0, 60.0, 4.0, 20.0, 10.0, 4.0);
            Assert.Equal(new[] { "Размеры панели должны быть положительными" }, panels.RuntimeMessages(GH_RuntimeMessageLevel.Error));
            Assert.All(result, Assert.Null);

            var support = SolvePanels(600)[3];
            // An open section of two segments is used; here the zero angle is what must fail.
            var section = new PolylineCurve(new[] { new Point3d(0, 0, 0), new Point3d(10, 0, 0), new Point3d(10, 10, 0) });
            var profiles = new SupportComponent();
            // The angle argument 0.0 overrides the default of one degree.
            Assert.Null(profiles.Solve(support, section, 3.0, 0.0)[0]);
            Assert.Equal(new[] { "Точности аппроксимации должны быть положительными." }, profiles.RuntimeMessages(GH_RuntimeMessageLevel.Error));
        }
    }
}
