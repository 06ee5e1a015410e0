/*
 * Grasshopper parameter that carries SupportGoo items one at a time, listed under Params,
 * CalviNix. The fixed GUID identifies it in saved definitions, and it has no icon.
 */
using Grasshopper.Kernel;
using CalviNix.HexByPanelSize.Goo;
using System;
using System.Drawing;

namespace CalviNix.HexByPanelSize.Param
{
    public class Param_Support : GH_Param<SupportGoo>
    {
        public Param_Support()
          : base("Support", "S",
                 "Параметр для объекта Support",
                 "Params", "CalviNix" ,GH_ParamAccess.item)
        {
        }

        public override Guid ComponentGuid => new Guid("F8579AE2-F69D-47FC-8AEE-11C8EBE85892");

        protected override Bitmap Icon => null;
    }
}
