/// <summary>
/// Inventory size: how many stacks fit, and the gold price of one more cell.
/// </summary>
public class Bag
{
    public int size = 20;
    public int cost = 50;

    public void AddNewCell()
    {
        size++;
    }
}
