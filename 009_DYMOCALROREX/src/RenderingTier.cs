namespace DYMO.CALROREX
{
    /// <summary>
    /// WPF rendering tier (high word of RenderCapability.Tier): 0 software, 1 partial, 2 full hardware acceleration.
    /// </summary>
    public enum RenderingTier
    {
        Tier0 = 0,
        Tier1 = 1,
        Tier2 = 2,
    }
}
