namespace SurvivalTools
{
    /// <summary>
    /// Named by the data files' using aliases; nothing is logged through it.
    /// </summary>
    public static class Logger
    {
    }
}
