/*
 * Grasshopper component that turns the support from HexByPanelSizeComponent into one mesh per
 * vertical profile. It works on a duplicate of the incoming support, gives every profile the same
 * section curve and wall thickness, and asks each profile for its mesh with the angle input. The
 * meshes come out as a list, in the order of the profiles.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using CalviNix.HexByPanelSize.Goo;
using CalviNix.HexByPanelSize.Param;
using Grasshopper.Kernel;
using Rhino.Geometry;

namespace CalviNix.HexByPanelSize
{
    public class SupportComponent : GH_Component
    {
        public SupportComponent()
          : base("Support", "Support",
                 "Строит меши вертикальных профилей по сечению и толщине",
                 "CalviNix", "Support")
        {
        }

        public override Guid ComponentGuid => new Guid("9E4D2C7B-1F3A-4B8E-A5D6-7C0F1E2B3A48");

        protected override Bitmap Icon => null;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddParameter(new Param_Support(), "Support", "S", "Вертикальные профили", GH_ParamAccess.item);
            pManager.AddCurveParameter("Section", "C", "Сечение профиля, начерченное на WorldXY", GH_ParamAccess.item);
            pManager.AddNumberParameter("Thickness", "T", "Толщина стенки", GH_ParamAccess.item);
            // The default of π/180, one degree, applies when the angle input is left unconnected.
            pManager.AddNumberParameter("Angle", "A", "Угол аппроксимации кривой, радианы", GH_ParamAccess.item, Math.PI / 180);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Меши профилей", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            SupportGoo goo = null;
            Curve section = null;
            double thickness = 0, angle = 0;
            // If any input is missing, the component returns before touching the support, and the
            // output stays empty.
            if (!DA.GetData(0, ref goo) || !DA.GetData(1, ref section) || !DA.GetData(2, ref thickness) || !DA.GetData(3, ref angle))
                return;

            // Работаем с копией, входные данные не меняются
            var support = ((SupportGoo)goo.Duplicate()).Value;
            var meshes = new List<Mesh>();
            foreach (var profile in support.VerticalProfiles)
            {
                // Section and thickness are assigned before GetMesh is called, with the same
                // values on every profile.
                profile.Section = section;
                profile.Thickness = thickness;
                meshes.Add(profile.GetMesh(angle));
            }
            // One mesh per profile, in the order of VerticalProfiles.
            DA.SetDataList(0, meshes);
        }
    }
}
