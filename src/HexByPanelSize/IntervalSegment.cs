/*
 * Stores one span of a divided length in absolute units and as a fraction of the total, along with
 * its fill or gap type.
 */
using Rhino.Geometry;

namespace CalviNix.HexByPanelSize
{
    public class IntervalSegment
    {
        public Interval Absolute { get; }
        public Interval Relative { get; }
        public SegmentType Type { get; }

        public IntervalSegment(double start, double end, double total, SegmentType type)
        {
            Absolute = new Interval(start, end);
            // A non-positive total yields an empty relative interval instead of dividing by zero.
            Relative = total > 0 ?
                new Interval(start / total, end / total) :
                new Interval(0, 0);
            Type = type;
        }
    }
}
