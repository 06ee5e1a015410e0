using System;
using System.Drawing;
using Grasshopper;
using Grasshopper.Kernel;

namespace CalviNix
{
    public class CalviNixInfo : GH_AssemblyInfo
    {
        public override string Name => "CalviNix";

        //Return a 24x24 pixel bitmap to represent this GHA library.
        public override Bitmap Icon => null;

        //Return a short string describing the purpose of this GHA library.
        public override string Description => "";

        /// <summary>
        /// Grasshopper identifies the library by this Guid, so changing it makes the plugin count
        /// as a different assembly.
        /// </summary>
        public override Guid Id => new Guid("4e38c9d2-3d6f-45a7-8698-d5f74ead936e");

        //Return a string identifying you or your company.
        public override string AuthorName => "";

        //Return a string representing your preferred contact details.
        public override string AuthorContact => "";

        /// <summary>
        /// The version is read from the compiled assembly's metadata, not from a constant here.
        /// </summary>
        public override string AssemblyVersion => GetType().Assembly.GetName().Version.ToString();
    }
}
