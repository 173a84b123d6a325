/// <summary>
/// Four named values, GOOGLE, IOS, AMAZON and ONE_PF, numbered 0 to 3.
/// </summary>
public enum TargetMarket
{
    GOOGLE,
    IOS,
    AMAZON,
    ONE_PF
}
