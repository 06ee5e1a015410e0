/*
 * Parses twelve invariant-culture numbers and runs the panel component on a rectangle spanned from
 * the world origin by the first two, together with the next seven numbers and the optional
 * thirteenth argument. It then runs the profile component on the panel component's fourth output,
 * with a section built from numbers ten and eleven and the twelfth number as thickness. The
 * outputs and runtime messages of both components are printed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CalviNix.HexByPanelSize;
using CalviNix.HexByPanelSize.Goo;
using Grasshopper;
using Grasshopper.Kernel;
using Rhino.Geometry;

namespace CalviNix.Example
{
    // Делает то, что сделал бы Grasshopper: пересчитывает оба компонента и печатает их результат
    internal static class Program
    {
        private static int Main(string[] args)
        {
            // Fewer than twelve arguments print the usage and exit with 1; arguments past the
            // thirteenth are ignored.
            if (args.Length < 12)
            {
                Console.WriteLine("Аргументы: ширина высота ширина_панели высота_панели шаг мин_отверстие зазор отступ зазор_ячеек ширина_сечения глубина_сечения толщина [изображение]");
                return 1;
            }
            double[] n = args.Take(12).Select(a => double.Parse(a, CultureInfo.InvariantCulture)).ToArray();

            var info = new CalviNixInfo();
            Console.WriteLine($"{info.Name} {info.AssemblyVersion}");

            var panels = new HexByPanelSizeComponent();
            var boundary = new Rectangle3d(Plane.WorldXY, new Interval(0, n[0]), new Interval(0, n[1]));
            object[] result = panels.Solve(boundary, n[2], n[3], n[4], n[5], n[6], n[7], n[8], args.ElementAtOrDefault(12));
            if (result[0] is DataTree<Polyline> outlines)
            {
                var holes = (DataTree<Polyline>)result[1];
                var meshes = (DataTree<Mesh>)result[2];
                foreach (var path in outlines.Paths)
                {
                    // Only the first mesh and the first outline of each outline path are printed,
                    // and the hole count is the number of non-null entries in that path's branch.
                    var mesh = meshes.Branch(path)[0];
                    Console.WriteLine($"Панель {path}: углы {string.Join(" ", outlines.Branch(path)[0].Take(4))}; " +
                        $"отверстий {holes.Branch(path).Count(h => h != null)}; меш: вершин {mesh.Vertices.Count}, граней {mesh.Faces.Count}");
                }
            }
            // A missing output, or one of another type, gives null here, which prints 0 profiles
            // and is still passed on as the support.
            var support = result[3] as SupportGoo;
            Console.WriteLine($"Вертикальных профилей: {support?.Value.VerticalProfiles.Count ?? 0}");
            PrintMessages(panels);

            // For section width 40 and depth 20 this yields the closed rectangle (-20,0), (20,0),
            // (20,20), (-20,20), back to (-20,0).
            double w = n[9] / 2, d = n[10];
            var section = new PolylineCurve(new[] { new Point3d(-w, 0, 0), new Point3d(w, 0, 0), new Point3d(w, d, 0), new Point3d(-w, d, 0), new Point3d(-w, 0, 0) });
            var profiles = new SupportComponent();
            var profileMeshes = profiles.Solve(support, section, n[11])[0] as IEnumerable<Mesh> ?? new Mesh[0];
            foreach (var mesh in profileMeshes)
                Console.WriteLine($"Профиль: вершин {mesh.Vertices.Count}, граней {mesh.Faces.Count}");
            PrintMessages(profiles);
            return 0;
        }

        private static void PrintMessages(GH_Component component)
        {
            foreach (GH_RuntimeMessageLevel level in Enum.GetValues(typeof(GH_RuntimeMessageLevel)))
                foreach (var message in component.RuntimeMessages(level))
                    Console.WriteLine($"{component.Name} [{level}]: {message}");
        }
    }
}
