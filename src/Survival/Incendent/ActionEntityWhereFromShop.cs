namespace Survival.Incendent
{
    /// <summary>
    /// Tells a reward panel where a reward came from.
    /// </summary>
    public class ActionEntityWhereFromShop
    {
        public string Name;
    }
}
