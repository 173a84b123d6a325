/// <summary>
/// An animal in a fight: its template and the HP it has left.
/// </summary>
public class AttackAnimal
{
    public NPCTemplate template;
    public float hp;
}
