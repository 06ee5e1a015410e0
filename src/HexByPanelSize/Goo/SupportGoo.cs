/*
 * Wraps a Support so it can travel through Grasshopper wires, be copied, shown as text, handed to
 * scripts and stored in a definition file. Duplicate rebuilds every profile with its own copy of
 * the section curve. Write and Read must agree on the key names: a HasValue flag, a Count, and
 * per-profile keys suffixed with the profile index for plane, height and thickness. Profiles that
 * are read back have a null Section.
 */
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using System.Collections.Generic;

namespace CalviNix.HexByPanelSize.Goo
{
    public class SupportGoo : GH_Goo<Support>
    {
        // 1) Конструкторы
        public SupportGoo() : base() { }
        public SupportGoo(Support src)
        {
            this.Value = src;
        }

        // 2) Duplicate(): возвращает новую обёртку с копиями профилей
        public override IGH_Goo Duplicate()
        {
            // An empty wrapper duplicates to another empty wrapper.
            if (Value == null)
                return new SupportGoo();

            var profiles = new List<VerticalProfile>();
            foreach (var profile in Value.VerticalProfiles)
            {
                // Plane is a struct and is copied by value, and Height and Thickness are doubles.
                // The section curve is duplicated so the copy and the original do not share a
                // curve. A null section stays null.
                Curve section = profile.Section?.DuplicateCurve();
                profiles.Add(new VerticalProfile(profile.Plane, profile.Height, section, profile.Thickness));
            }

            return new SupportGoo(new Support(profiles));
        }

        // 3) IsValid / TypeName / TypeDescription / ToString
        public override bool IsValid => Value != null;
        /// <summary>
        /// TypeName and TypeDescription are the texts Grasshopper shows for this data type. IsValid
        /// above only checks that a value exists, so a Support with no profiles still counts as
        /// valid.
        /// </summary>
        public override string TypeName => "Support";
        public override string TypeDescription => "Custom Support with a list of VerticalProfiles";
        public override string ToString()
        {
            // The text reports the profile count. For example, three profiles give "Support с 3
            // вертикальными профилями".
            return Value == null
                ? "Null Support"
                : $"Support с {Value.VerticalProfiles.Count} вертикальными профилями";
        }

        // 4) ScriptVariable(): если хотим передавать на скриненты «сырое» значение
        public override object ScriptVariable()
        {
            // Script components receive the Support itself rather than this wrapper.
            return this.Value;
        }

        // 5) Сериализация (Write) и десериализация (Read)
        //    — сохраняем Support в GH_IWriter целиком
        //      Для этого придётся писать, как минимум, каждый вертикальный профиль вручную.
        //      Ниже показан простейший подход — ни Curve, ни Mesh не сериализуем.
        public override bool Write(GH_IO.Serialization.GH_IWriter writer)
        {
            // The flag is written first so Read can tell an empty wrapper apart from a Support
            // with zero profiles.
            writer.SetBoolean("HasValue", Value != null);
            if (Value == null)
                return true;

            int count = Value.VerticalProfiles.Count;
            writer.SetInt32("Count", count);

            for (int i = 0; i < count; i++)
            {
                var profile = Value.VerticalProfiles[i];

                // Записываем Plane: origin и два оси
                var pl = profile.Plane;
                // Only the origin, X axis and Y axis are stored. The Z axis is rebuilt from them
                // on read.
                var ghPlane = new GH_IO.Types.GH_Plane(
                    pl.OriginX, pl.OriginY, pl.OriginZ,
                    pl.XAxis.X, pl.XAxis.Y, pl.XAxis.Z,
                    pl.YAxis.X, pl.YAxis.Y, pl.YAxis.Z
                );
                // Keys carry the profile index, for example Plane_0, Height_0 and Thickness_0 for
                // the first profile.
                writer.SetPlane($"Plane_{i}", ghPlane);

                // Высота и Толщина
                writer.SetDouble($"Height_{i}", profile.Height);
                writer.SetDouble($"Thickness_{i}", profile.Thickness);
                // Section не сериализуется
            }

            return true;
        }

        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            bool hasVal = reader.GetBoolean("HasValue");
            if (!hasVal)
            {
                Value = null;
                return true;
            }

            // Count sets how many indexed key groups are read, so it has to match what Write
            // stored.
            int count = reader.GetInt32("Count");
            var profiles = new List<VerticalProfile>(count);
            for (int i = 0; i < count; i++)
            {
                var ghPlane = reader.GetPlane($"Plane_{i}");
                var origin = ghPlane.Origin; // GH_Point3D
                var xAxis = ghPlane.XAxis;
                var yAxis = ghPlane.YAxis;

                Point3d o = new Point3d(origin.x, origin.y, origin.z);
                Vector3d x = new Vector3d(xAxis.x, xAxis.y, xAxis.z);
                Vector3d y = new Vector3d(yAxis.x, yAxis.y, yAxis.z);
                // This Plane constructor derives the Z axis from the two stored axes.
                Plane plane = new Plane(o, x, y);

                double height = reader.GetDouble($"Height_{i}");
                double thickness = reader.GetDouble($"Thickness_{i}");

                // Поскольку Curve мы не сериализовали, присваиваем null
                Curve section = null;

                profiles.Add(new VerticalProfile(plane, height, section, thickness));
            }

            Value = new Support(profiles);
            return true;
        }

        // 6) CastTo<Q>: перекидывай «в» другие типы, если нужно
        //    Например, если нужно Support -> string:
        public override bool CastTo<Q>(ref Q target)
        {
            // Only string targets are handled here. The text comes from ToString and is cast
            // through object, because a string cannot be cast directly to the generic Q. Every
            // other target type goes to the base cast.
            if (typeof(Q) == typeof(string))
            {
                object s = this.ToString();
                target = (Q)s;
                return true;
            }
            return base.CastTo(ref target);
        }
    }
}
