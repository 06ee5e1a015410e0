/*
 * Marks a division segment as a panel (Fill) or a gap.
 */
namespace CalviNix.HexByPanelSize
{
    public enum SegmentType
    {
        Fill,
        Gap
    }
}
