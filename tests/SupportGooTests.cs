/*
 * Tests for SupportGoo, the Grasshopper wrapper around a Support made of vertical profiles. One
 * test writes a two-profile support into a GH_Chunk and reads it back into a fresh goo. It checks
 * that plane, height and thickness come back but the section curve does not, and that an empty goo
 * reads back as a null value. The other test checks that Duplicate deep-copies the profiles and
 * their sections, and how CastTo turns the goo into text or into its Support.
 */
using CalviNix.HexByPanelSize;
using CalviNix.HexByPanelSize.Goo;
using GH_IO.Serialization;
using Rhino.Geometry;
using Xunit;

namespace CalviNix.Tests
{
    public class SupportGooTests
    {
        /// <summary>
        /// One open polyline shared by both profiles; its third point, (10, 5, 0), is what the
        /// duplicate test looks for.
        /// </summary>
        private static readonly PolylineCurve Section = new PolylineCurve(new[] { new Point3d(0, 0, 0), new Point3d(10, 0, 0), new Point3d(10, 5, 0) });

        /// <summary>
        /// The two profiles differ in origin, axes, height (1000 vs 750) and thickness (2 vs 3.5),
        /// so a swapped or misordered read would fail the index-by-index checks.
        /// </summary>
        private static SupportGoo TwoProfiles() => new SupportGoo(new Support(new System.Collections.Generic.List<VerticalProfile>
        {
            new VerticalProfile(new Plane(new Point3d(1, 2, 3), new Vector3d(1, 0, 0), new Vector3d(0, 0, -1)), 1000, Section, 2),
            new VerticalProfile(new Plane(new Point3d(-4, 5, 6), new Vector3d(0, 1, 0), new Vector3d(0, 0, 1)), 750, Section, 3.5),
        }));

        [Fact]
        public void WriteThenRead_GivesBackPlanesHeightsAndThicknesses()
        {
            var original = TwoProfiles();
            var chunk = new GH_Chunk("Support");
            Assert.True(original.Write(chunk));

            var read = new SupportGoo();
            Assert.True(read.Read(chunk));

            Assert.Equal(2, read.Value.VerticalProfiles.Count);
            for (int i = 0; i < 2; i++)
            {
                var expected = original.Value.VerticalProfiles[i];
                var actual = read.Value.VerticalProfiles[i];
                Assert.Equal(expected.Plane.Origin, actual.Plane.Origin);
                Assert.Equal(expected.Plane.XAxis, actual.Plane.XAxis);
                Assert.Equal(expected.Plane.YAxis, actual.Plane.YAxis);
                Assert.Equal(expected.Height, actual.Height);
                Assert.Equal(expected.Thickness, actual.Thickness);
                // The section is not stored in the chunk, so a read profile has none.
                Assert.Null(actual.Section);
            }

            var empty = new GH_Chunk("Support");
            new SupportGoo().Write(empty);
            // Reusing the filled goo shows that reading an empty chunk replaces its earlier value
            // with null.
            Assert.True(read.Read(empty));
            Assert.Null(read.Value);
        }

        [Fact]
        public void DuplicateAndCasts_CopyAndShowTheSupport()
        {
            var original = TwoProfiles();

            var copy = (SupportGoo)original.Duplicate();
            var copied = copy.Value.VerticalProfiles[0];
            Assert.NotSame(original.Value.VerticalProfiles[0], copied);
            // Duplicate clones the section curve rather than sharing it.
            Assert.NotSame(Section, copied.Section);
            Assert.True(copied.Section.TryGetPolyline(out var points));
            Assert.Equal(new Point3d(10, 5, 0), points[2]);
            Assert.Equal(2, copied.Thickness);
            // Changing the copy's height must leave the original at 1000, proving the profiles are
            // separate objects.
            copied.Height = 1;
            Assert.Equal(1000, original.Value.VerticalProfiles[0].Height);

            string text = null;
            Assert.True(original.CastTo(ref text));
            Assert.Equal("Support с 2 вертикальными профилями", text);
            Support support = null;
            Assert.True(original.CastTo(ref support));
            // Casting to Support hands back the wrapped instance itself, not a copy.
            Assert.Same(original.Value, support);
        }
    }
}
