namespace Survival.Save
{
    /// <summary>
    /// A and B are drawn at random (0 and 1); IOS is given on that market.
    /// </summary>
    public enum ABTestVersion
    {
        A,
        B,
        IOS
    }
}
