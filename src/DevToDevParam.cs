/// <summary>
/// One named value of a devtodev custom event: an int or a string.
/// </summary>
public class DevToDevParam
{
    public readonly string name;
    public readonly object value;

    public DevToDevParam(string name, int value)
    {
        this.name = name;
        this.value = value;
    }

    public DevToDevParam(string name, string value)
    {
        this.name = name;
        this.value = value;
    }
}
