/*
 * Grasshopper component that takes a facade rectangle, seven panel and cell dimensions and an
 * optional image path, builds one HexByPanelSize from them and publishes its panel grid. Panels
 * are read as a list of rows, each holding a list of columns. Each panel's outline, holes and mesh
 * go into three data trees under the same {row;col} path, so matching branches of the three trees
 * describe the same panel. The support of the whole facade leaves as a single SupportGoo item,
 * which SupportComponent takes as its first input.
 */
using System;
using System.Drawing;
using CalviNix.HexByPanelSize.Goo;
using CalviNix.HexByPanelSize.Param;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Rhino.Geometry;

namespace CalviNix.HexByPanelSize
{
    public class HexByPanelSizeComponent : GH_Component
    {
        public HexByPanelSizeComponent()
          : base("Hex By Panel Size", "HexPanels",
                 "Делит фасад на панели и перфорирует их шестиугольными отверстиями по яркости изображения",
                 "CalviNix", "Panels")
        {
        }

        /// <summary>
        /// Grasshopper uses this id to find the component in saved definitions, so changing it
        /// breaks files that already contain the component.
        /// </summary>
        public override Guid ComponentGuid => new Guid("3B0C6E51-7A2D-4F0E-9C61-2D8E5B4A9F17");

        protected override Bitmap Icon => null;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // SolveInstance reads inputs by position, so this registration order fixes indices 0
            // to 8 there.
            pManager.AddRectangleParameter("Boundary", "B", "Прямоугольник фасада", GH_ParamAccess.item);
            pManager.AddNumberParameter("Panel Width", "W", "Ширина панели", GH_ParamAccess.item);
            pManager.AddNumberParameter("Panel Height", "H", "Высота панели", GH_ParamAccess.item);
            pManager.AddNumberParameter("Horizontal Step", "S", "Шаг ячеек по горизонтали", GH_ParamAccess.item);
            pManager.AddNumberParameter("Min Cut", "M", "Наименьший размер отверстия", GH_ParamAccess.item);
            pManager.AddNumberParameter("Gap", "G", "Зазор между панелями", GH_ParamAccess.item);
            pManager.AddNumberParameter("Offset", "O", "Отступ от края панели", GH_ParamAccess.item);
            pManager.AddNumberParameter("Gap Between Cells", "C", "Зазор между ячейками", GH_ParamAccess.item);
            pManager.AddTextParameter("Image", "I", "Путь к изображению", GH_ParamAccess.item);
            // Index 8 is the image path; being optional, it may stay unconnected, while any other
            // missing input stops the solve.
            pManager[8].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // Tree outputs get one branch per panel, with the path {row;col}.
            pManager.AddCurveParameter("Boundary", "B", "Контуры панелей", GH_ParamAccess.tree);
            pManager.AddCurveParameter("Holes", "H", "Отверстия панелей", GH_ParamAccess.tree);
            pManager.AddMeshParameter("Mesh", "M", "Меши панелей", GH_ParamAccess.tree);
            // Item access: one support object for the whole facade, not one per panel.
            pManager.AddParameter(new Param_Support(), "Support", "S", "Вертикальные профили", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Rectangle3d boundary = new Rectangle3d();
            double panelWidth = 0, panelHeight = 0, horizontalStep = 0, minCut = 0, gap = 0, offset = 0, gapBetweenCells = 0;
            string imagePath = null;
            // The || chain stops at the first input that fails, so the later GetData calls are
            // skipped and no output is set.
            if (!DA.GetData(0, ref boundary) || !DA.GetData(1, ref panelWidth) || !DA.GetData(2, ref panelHeight)
                || !DA.GetData(3, ref horizontalStep) || !DA.GetData(4, ref minCut) || !DA.GetData(5, ref gap)
                || !DA.GetData(6, ref offset) || !DA.GetData(7, ref gapBetweenCells))
                return;
            // The result is ignored: a missing image simply leaves imagePath null.
            DA.GetData(8, ref imagePath);

            // A null or empty path means no image, and HexByPanelSize gets null; a path that
            // cannot be loaded makes the Bitmap constructor throw.
            ImageCache image = string.IsNullOrEmpty(imagePath) ? null : new ImageCache(new Bitmap(imagePath));
            // The numbers are passed on exactly as read; this method checks none of them.
            var hex = new HexByPanelSize(boundary, panelWidth, panelHeight, horizontalStep, minCut, gap, offset, gapBetweenCells, image);

            var outlines = new DataTree<Polyline>();
            var holes = new DataTree<Polyline>();
            var meshes = new DataTree<Mesh>();
            for (int row = 0; row < hex.Panels.Count; row++)
            {
                // The column count is read per row, so rows of different lengths are handled.
                for (int col = 0; col < hex.Panels[row].Count; col++)
                {
                    var panel = hex.Panels[row][col];
                    // Example: the second panel of the first row goes to {0;1} in all three trees.
                    var path = new GH_Path(row, col);
                    outlines.Add(panel.Boundary, path);
                    // All holes of one panel share its branch, so the branch length equals that
                    // panel's hole count.
                    holes.AddRange(panel.Holes, path);
                    meshes.Add(panel.Mesh, path);
                }
            }

            DA.SetDataTree(0, outlines);
            DA.SetDataTree(1, holes);
            DA.SetDataTree(2, meshes);
            // Wrapped in SupportGoo so that it can travel through Param_Support.
            DA.SetData(3, new SupportGoo(hex.Support));
        }
    }
}
