/*
 * Holds a panel's U and V parameter ranges inside a larger rectangle, either computed from the two
 * rectangles or given directly. For example, X [0,2000] with panel X [500,1000] gives U
 * [0.25,0.5].
 */
using Rhino.Geometry;

namespace CalviNix.HexByPanelSize
{
    public class ParamIntervals
    {
        public Interval UInterval { get; set; }

        public Interval VInterval { get; set; }

        public ParamIntervals(Rectangle3d boundary, Rectangle3d panelBoundary)
        {
            UInterval = boundary.X.NormalizedIntervalAt(panelBoundary.X);
            VInterval = boundary.Y.NormalizedIntervalAt(panelBoundary.Y);
        }

        public ParamIntervals(Interval uInterval, Interval vInterval)
        {
            UInterval = uInterval;
            VInterval = vInterval;
        }
    }
}
