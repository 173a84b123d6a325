/// <summary>
/// Admin switches; InfinityStat freezes HP, food and oxygen.
/// </summary>
public static class PanelAdmin
{
    public static bool InfinityStat;
}
