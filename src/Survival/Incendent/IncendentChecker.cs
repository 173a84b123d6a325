namespace Survival.Incendent
{
    /// <summary>
    /// Keeps the player's incidents (quest progress). No incident is defined in the game's data,
    /// so there is nothing to write.
    /// </summary>
    public class IncendentChecker
    {
        static IncendentChecker _instance;
        public static IncendentChecker Instance
        {
            get { return _instance ?? (_instance = new IncendentChecker()); }
        }

        public void SaveIncendents()
        {
        }
    }
}
