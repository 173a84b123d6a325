/// <summary>
/// The player's skills; the game has none to track yet.
/// </summary>
public class PlayerSkills
{
}
