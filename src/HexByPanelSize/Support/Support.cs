/*
 * Holds the vertical profiles of a support. The constructor copies the list, so later changes to
 * the caller's list do not reach it.
 */
using Rhino.Geometry;
using System.Collections.Generic;

namespace CalviNix.HexByPanelSize
{
    public class Support
    {
        public List<VerticalProfile> VerticalProfiles { get; }

        public Support(List<VerticalProfile> verticalProfiles)
        {
            VerticalProfiles = new List<VerticalProfile>(verticalProfiles);
        }
    }
}
