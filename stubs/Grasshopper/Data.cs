// Stand-in for Grasshopper (Grasshopper, Grasshopper.Kernel.Data, Grasshopper.Kernel.Types): own managed code,
// only the members that CalviNix calls.
using System.Collections.Generic;
using System.Linq;
using GH_IO.Serialization;
using Grasshopper.Kernel.Data;

namespace Grasshopper.Kernel.Data
{
    public interface IGH_DataTree
    {
    }

    public class GH_Path
    {
        public GH_Path(params int[] args)
        {
            Indices = args;
        }

        public int[] Indices { get; }

        public override bool Equals(object obj) => obj is GH_Path other && Indices.SequenceEqual(other.Indices);
        public override int GetHashCode() => ToString().GetHashCode();
        public override string ToString() => "{" + string.Join(";", Indices) + "}";
    }
}

namespace Grasshopper
{
    // Ветви в порядке добавления
    public class DataTree<T> : IGH_DataTree
    {
        private readonly List<GH_Path> paths = new List<GH_Path>();
        private readonly List<List<T>> branches = new List<List<T>>();

        public IList<GH_Path> Paths => paths;

        public List<T> Branch(GH_Path path)
        {
            int index = paths.IndexOf(path);
            return index < 0 ? null : branches[index];
        }

        public void Add(T data, GH_Path path) => AddRange(new[] { data }, path);

        public void AddRange(IEnumerable<T> data, GH_Path path)
        {
            var branch = Branch(path);
            if (branch == null)
            {
                paths.Add(path);
                branches.Add(branch = new List<T>());
            }
            branch.AddRange(data);
        }
    }
}

namespace Grasshopper.Kernel.Types
{
    public interface IGH_Goo
    {
        IGH_Goo Duplicate();
    }

    public abstract class GH_Goo<T> : IGH_Goo
    {
        protected T m_value;

        protected GH_Goo()
        {
        }

        public virtual T Value
        {
            get { return m_value; }
            set { m_value = value; }
        }

        public abstract bool IsValid { get; }
        public abstract string TypeName { get; }
        public abstract string TypeDescription { get; }
        public abstract IGH_Goo Duplicate();
        public abstract override string ToString();

        public virtual object ScriptVariable() => Value;

        public virtual bool Write(GH_IWriter writer) => true;

        public virtual bool Read(GH_IReader reader) => true;

        // Отдаёт Value, когда Q принимает T
        public virtual bool CastTo<Q>(ref Q target)
        {
            if (!typeof(Q).IsAssignableFrom(typeof(T)))
                return false;
            target = (Q)(object)Value;
            return true;
        }
    }
}
