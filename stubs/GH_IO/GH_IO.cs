// Stand-in for GH_IO (Grasshopper's serialization library): own managed code, only the members that CalviNix calls.
using System.Collections.Generic;
using GH_IO.Types;

namespace GH_IO.Serialization
{
    public interface GH_IWriter
    {
        void SetBoolean(string itemName, bool itemValue);
        void SetInt32(string itemName, int itemValue);
        void SetDouble(string itemName, double itemValue);
        void SetPlane(string itemName, GH_Plane itemValue);
    }

    public interface GH_IReader
    {
        bool GetBoolean(string itemName);
        int GetInt32(string itemName);
        double GetDouble(string itemName);
        GH_Plane GetPlane(string itemName);
    }

    // Хранит записанные значения в памяти по имени, как фрагмент документа Grasshopper
    public class GH_Chunk : GH_IWriter, GH_IReader
    {
        private readonly Dictionary<string, object> items = new Dictionary<string, object>();

        /// <summary>
        /// The name is discarded here, whereas Grasshopper's GH_Chunk keeps it as the chunk's Name.
        /// </summary>
        public GH_Chunk(string name)
        {
        }

        public void SetBoolean(string itemName, bool itemValue) => items[itemName] = itemValue;
        public void SetInt32(string itemName, int itemValue) => items[itemName] = itemValue;
        public void SetDouble(string itemName, double itemValue) => items[itemName] = itemValue;
        public void SetPlane(string itemName, GH_Plane itemValue) => items[itemName] = itemValue;

        public bool GetBoolean(string itemName) => (bool)items[itemName];
        public int GetInt32(string itemName) => (int)items[itemName];
        public double GetDouble(string itemName) => (double)items[itemName];
        public GH_Plane GetPlane(string itemName) => (GH_Plane)items[itemName];
    }
}

namespace GH_IO.Types
{
    public struct GH_Point3D
    {
        public double x;
        public double y;
        public double z;

        public GH_Point3D(double x, double y, double z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public struct GH_Plane
    {
        public GH_Point3D Origin;
        public GH_Point3D XAxis;
        public GH_Point3D YAxis;

        public GH_Plane(double Ox, double Oy, double Oz, double Xx, double Xy, double Xz, double Yx, double Yy, double Yz)
        {
            Origin = new GH_Point3D(Ox, Oy, Oz);
            XAxis = new GH_Point3D(Xx, Xy, Xz);
            YAxis = new GH_Point3D(Yx, Yy, Yz);
        }
    }
}
