namespace DYMO.CALROREX
{
    /// <summary>Label border styles offered in the border menu and combo box.</summary>
    public enum BorderUIStyle
    {
        None,
        Solid,
        Dash,
        Dot,
        DashDot,
        DashDotDot,
        ShortDash,
        LongDash
    }

    /// <summary>The list that knows which border style item is the current one.</summary>
    public interface BorderCurrentItem
    {
        bool IsCurrentItem(BorderStyleItem item);
        void SetCurrentItem(BorderStyleItem item);
    }
}
