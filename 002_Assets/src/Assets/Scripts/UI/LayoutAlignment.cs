namespace GaldeRex.UI {
    /// <summary> Where a layout group places its children inside its area: vertical part first, then horizontal. </summary>
    public enum LayoutAlignment {
        TOP_LEFT,
        TOP_CENTER,
        TOP_RIGHT,
        MID_LEFT,
        MID_CENTER,
        MID_RIGHT,
        BOTTOM_LEFT,
        BOTTOM_CENTER,
        BOTTOM_RIGHT,
    }
}
