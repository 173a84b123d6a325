/// <summary>
/// Two-value enum: ART is 0 and MODEL is 1.
/// </summary>
public enum TypeView
{
    ART,
    MODEL
}
