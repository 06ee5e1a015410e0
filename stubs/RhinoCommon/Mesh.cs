// Stand-in for RhinoCommon (Rhino.Geometry, Rhino.Geometry.Collections, Rhino): own managed code, only the members that CalviNix calls.
using System.Collections.Generic;
using System.Linq;
using Rhino.Collections;
using Rhino.Geometry.Collections;

namespace Rhino
{
    /// <summary>
    /// ActiveDoc is always null in this stub, while in Rhino it returns the open document.
    /// </summary>
    public class RhinoDoc
    {
        // В заменителе документ не открыт
        public static RhinoDoc ActiveDoc => null;

        public double ModelAbsoluteTolerance { get; set; }
    }
}

namespace Rhino.Geometry
{
    // Четырёхугольные грани; нормали вершин есть только после Normals.ComputeNormals
    public class Mesh
    {
        public Mesh()
        {
            Vertices = new MeshVertexList(this);
            Normals = new MeshVertexNormalList(this);
        }

        public MeshVertexList Vertices { get; }
        public MeshFaceList Faces { get; } = new MeshFaceList();
        public MeshVertexNormalList Normals { get; }

        public void Append(IEnumerable<Mesh> meshes)
        {
            foreach (var other in meshes)
            {
                int start = Vertices.Count;
                Vertices.AddVertices(other.Vertices.points);
                Faces.faces.AddRange(other.Faces.faces.Select(f => f.Select(i => i + start).ToArray()));
            }
            Normals.vectors.Clear();
        }

        // Убирает вершины, на которые не ссылается ни одна грань
        public bool Compact()
        {
            var used = Faces.faces.SelectMany(f => f).Distinct().OrderBy(i => i).ToList();
            var map = new int[Vertices.Count];
            for (int j = 0; j < used.Count; j++)
                map[used[j]] = j;
            var kept = Normals.vectors.Count == Vertices.Count ? used.Select(i => Normals.vectors[i]).ToList() : new List<Vector3d>();
            Rebuild(used.Select(i => Vertices.points[i]), map);
            Normals.vectors.AddRange(kept);
            return true;
        }

        // Вызывается только с углом 0: каждая грань получает свои вершины
        public void Unweld(double angleToleranceRadians, bool modifyNormals)
        {
            // Both arguments are ignored here, and every face always gets its own corners; in
            // RhinoCommon the angle decides which edges are split.
            var corners = Faces.faces.SelectMany(f => f).ToList();
            Rebuild(corners.Select(i => Vertices.points[i]), null);
        }

        public bool Transform(Transform xform)
        {
            Vertices.points.Transform(xform);
            if (Normals.vectors.Count > 0)
                Normals.ComputeNormals();
            return true;
        }

        // Новые вершины; грани переводятся по map (старый номер -> новый), без map - по порядку углов граней
        internal void Rebuild(IEnumerable<Point3d> points, int[] map)
        {
            var newPoints = points.ToList();
            int corner = 0;
            foreach (var f in Faces.faces)
                for (int c = 0; c < f.Length; c++)
                    f[c] = map == null ? corner++ : map[f[c]];
            Vertices.points.Clear();
            Vertices.points.AddRange(newPoints);
            Normals.vectors.Clear();
        }
    }
}

namespace Rhino.Geometry.Collections
{
    public class MeshVertexList
    {
        private readonly Mesh mesh;
        internal readonly Point3dList points = new Point3dList();

        internal MeshVertexList(Mesh mesh)
        {
            this.mesh = mesh;
        }

        public int Count => points.Count;

        public int Add(Point3d vertex)
        {
            points.Add(vertex);
            return points.Count - 1;
        }

        public void AddVertices(IEnumerable<Point3d> vertices) => points.AddRange(vertices);

        public Point3d[] ToPoint3dArray() => points.ToArray();

        // Вершины в одной точке сливаются в одну, грани переводятся на неё
        public bool CombineIdentical(bool ignoreNormals, bool ignoreAdditional)
        {
            // Both flags are ignored, and vertices merge on exactly equal position alone; in
            // RhinoCommon, when ignoreNormals is false, merged vertices must also have matching
            // normals.
            var index = new Dictionary<Point3d, int>();
            var unique = new List<Point3d>();
            var map = new int[points.Count];
            for (int i = 0; i < points.Count; i++)
            {
                if (!index.TryGetValue(points[i], out int k))
                {
                    index.Add(points[i], k = unique.Count);
                    unique.Add(points[i]);
                }
                map[i] = k;
            }
            mesh.Rebuild(unique, map);
            return true;
        }
    }

    public class MeshFaceList
    {
        internal readonly List<int[]> faces = new List<int[]>();

        internal MeshFaceList()
        {
        }

        public int Count => faces.Count;

        public int AddFace(int vertex1, int vertex2, int vertex3, int vertex4)
        {
            faces.Add(new[] { vertex1, vertex2, vertex3, vertex4 });
            return faces.Count - 1;
        }
    }

    public class MeshVertexNormalList
    {
        private readonly Mesh mesh;
        internal readonly List<Vector3d> vectors = new List<Vector3d>();

        internal MeshVertexNormalList(Mesh mesh)
        {
            this.mesh = mesh;
        }

        // Нормаль вершины - сумма нормалей её граней (по диагоналям), приведённая к единичной длине
        public bool ComputeNormals()
        {
            var sums = new Vector3d[mesh.Vertices.Count];
            foreach (var f in mesh.Faces.faces)
            {
                var p = f.Select(i => mesh.Vertices.points[i]).ToArray();
                var normal = Vector3d.CrossProduct(p[2] - p[0], p[3] - p[1]);
                foreach (int i in f.Distinct())
                    sums[i] = sums[i] + normal;
            }
            vectors.Clear();
            vectors.AddRange(sums.Select(s => { s.Unitize(); return s; }));
            return true;
        }
    }
}
