// Stand-in for Grasshopper (Grasshopper.Kernel): own managed code, only the members that CalviNix calls.
using System;
using System.Drawing;
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel
{
    public enum GH_ParamAccess
    {
        item,
        list,
        tree
    }

    public abstract class GH_AssemblyInfo
    {
        public abstract string Name { get; }
        public abstract Bitmap Icon { get; }
        public abstract string Description { get; }
        public abstract Guid Id { get; }
        public abstract string AuthorName { get; }
        public abstract string AuthorContact { get; }
        public abstract string AssemblyVersion { get; }
    }

    public abstract class GH_DocumentObject
    {
        protected GH_DocumentObject(string name, string nickname, string description, string category, string subCategory)
        {
            Name = name;
            NickName = nickname;
            Description = description;
            Category = category;
            SubCategory = subCategory;
        }

        public string Name { get; }
        public string NickName { get; }
        public string Description { get; }
        public string Category { get; }
        public string SubCategory { get; }

        public abstract Guid ComponentGuid { get; }

        protected virtual Bitmap Icon => null;
    }

    public interface IGH_Param
    {
        bool Optional { get; set; }
    }

    public abstract class GH_Param<T> : GH_DocumentObject, IGH_Param where T : class, IGH_Goo
    {
        protected GH_Param(string name, string nickname, string description, string category, string subcategory, GH_ParamAccess access)
            : base(name, nickname, description, category, subcategory)
        {
            Access = access;
        }

        public GH_ParamAccess Access { get; set; }
        public bool Optional { get; set; }
    }
}
