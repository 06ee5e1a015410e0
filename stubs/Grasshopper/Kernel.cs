// Stand-in for Grasshopper (Grasshopper.Kernel): own managed code, only the members that CalviNix calls,
// and the host's part: GH_Component.Solve runs a component once, as Grasshopper does when it computes a definition.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel
{
    public enum GH_ParamAccess
    {
        item,
        list,
        tree
    }

    public enum GH_RuntimeMessageLevel
    {
        Remark,
        Warning,
        Error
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
        /// <summary>
        /// Only the name is kept; Grasshopper's GH_DocumentObject also stores the nickname,
        /// description, category and subcategory.
        /// </summary>
        protected GH_DocumentObject(string name, string nickname, string description, string category, string subCategory)
        {
            Name = name;
        }

        public string Name { get; }

        public abstract Guid ComponentGuid { get; }

        protected virtual Bitmap Icon => null;
    }

    public interface IGH_Param
    {
        bool Optional { get; set; }
    }

    public abstract class GH_Param<T> : GH_DocumentObject, IGH_Param where T : class, IGH_Goo
    {
        /// <summary>
        /// The access argument is ignored here, while Grasshopper's GH_Param records it as the
        /// parameter's access.
        /// </summary>
        protected GH_Param(string name, string nickname, string description, string category, string subcategory, GH_ParamAccess access)
            : base(name, nickname, description, category, subcategory)
        {
        }

        public bool Optional { get; set; }
    }

    public interface IGH_DataAccess
    {
        bool GetData<T>(int index, ref T destination);
        bool SetData(int paramIndex, object data);
        bool SetDataList(int paramIndex, IEnumerable data);
        bool SetDataTree(int paramIndex, IGH_DataTree tree);
    }

    public abstract class GH_Component : GH_DocumentObject
    {
        private readonly List<KeyValuePair<GH_RuntimeMessageLevel, string>> messages = new List<KeyValuePair<GH_RuntimeMessageLevel, string>>();

        protected GH_Component(string name, string nickname, string description, string category, string subCategory)
            : base(name, nickname, description, category, subCategory)
        {
        }

        protected internal abstract void RegisterInputParams(GH_InputParamManager pManager);

        protected internal abstract void RegisterOutputParams(GH_OutputParamManager pManager);

        protected abstract void SolveInstance(IGH_DataAccess DA);

        public void AddRuntimeMessage(GH_RuntimeMessageLevel level, string text)
        {
            messages.Add(new KeyValuePair<GH_RuntimeMessageLevel, string>(level, text));
        }

        public IList<string> RuntimeMessages(GH_RuntimeMessageLevel level) =>
            messages.Where(m => m.Key == level).Select(m => m.Value).ToList();

        // Только в заменителе: один пересчёт с одним значением на вход (null или его отсутствие - нет значения,
        // для числа берётся значение по умолчанию); исключение становится сообщением об ошибке, как в Grasshopper.
        // Возвращает то, что получил каждый выход (null - ничего).
        public object[] Solve(params object[] inputs)
        {
            var input = new GH_InputParamManager();
            var output = new GH_OutputParamManager();
            RegisterInputParams(input);
            RegisterOutputParams(output);
            var values = input.defaults.Select((d, i) => i < inputs.Length && inputs[i] != null ? inputs[i] : d).ToArray();
            var access = new GH_DataAccess(values, new object[output.count]);

            messages.Clear();
            try
            {
                SolveInstance(access);
            }
            catch (Exception e)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, e.Message);
            }
            return access.outputs;
        }

        public class GH_InputParamManager
        {
            private readonly List<IGH_Param> parameters = new List<IGH_Param>();
            internal readonly List<object> defaults = new List<object>();

            public IGH_Param this[int index] => parameters[index];

            /// <summary>
            /// Name, nickname, description and access are dropped here; Grasshopper applies them to
            /// the parameter it registers.
            /// </summary>
            public int AddParameter(IGH_Param parameter, string name, string nickname, string description, GH_ParamAccess access)
            {
                parameters.Add(parameter);
                defaults.Add(null);
                return parameters.Count - 1;
            }

            public int AddRectangleParameter(string name, string nickname, string description, GH_ParamAccess access) =>
                AddParameter(new StandardParam(), name, nickname, description, access);

            public int AddCurveParameter(string name, string nickname, string description, GH_ParamAccess access) =>
                AddParameter(new StandardParam(), name, nickname, description, access);

            public int AddTextParameter(string name, string nickname, string description, GH_ParamAccess access) =>
                AddParameter(new StandardParam(), name, nickname, description, access);

            public int AddNumberParameter(string name, string nickname, string description, GH_ParamAccess access) =>
                AddParameter(new StandardParam(), name, nickname, description, access);

            public int AddNumberParameter(string name, string nickname, string description, GH_ParamAccess access, double @default)
            {
                int index = AddNumberParameter(name, nickname, description, access);
                defaults[index] = @default;
                return index;
            }

            // Встроенный параметр Grasshopper (число, текст, кривая, прямоугольник)
            private class StandardParam : IGH_Param
            {
                public bool Optional { get; set; }
            }
        }

        public class GH_OutputParamManager
        {
            internal int count;

            public int AddParameter(IGH_Param parameter, string name, string nickname, string description, GH_ParamAccess access) => count++;

            public int AddCurveParameter(string name, string nickname, string description, GH_ParamAccess access) => count++;

            public int AddMeshParameter(string name, string nickname, string description, GH_ParamAccess access) => count++;
        }

        private class GH_DataAccess : IGH_DataAccess
        {
            private readonly object[] inputs;
            internal readonly object[] outputs;

            public GH_DataAccess(object[] inputs, object[] outputs)
            {
                this.inputs = inputs;
                this.outputs = outputs;
            }

            public bool GetData<T>(int index, ref T destination)
            {
                // Only a value that already is a T is returned; unlike Grasshopper, no conversion
                // is tried, so a boxed int does not fill a double.
                if (!(inputs[index] is T value))
                    return false;
                destination = value;
                return true;
            }

            /// <summary>
            /// The object is stored as given, whereas Grasshopper puts it into the output
            /// parameter's data as goo.
            /// </summary>
            public bool SetData(int paramIndex, object data)
            {
                outputs[paramIndex] = data;
                return true;
            }

            /// <summary>
            /// The enumerable itself becomes the output, not a list of its items as in Grasshopper.
            /// </summary>
            public bool SetDataList(int paramIndex, IEnumerable data) => SetData(paramIndex, data);

            public bool SetDataTree(int paramIndex, IGH_DataTree tree) => SetData(paramIndex, tree);
        }
    }
}
