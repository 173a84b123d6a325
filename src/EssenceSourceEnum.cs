/// <summary>
/// The lower-case names are what ToString and XML give; shop, which is 0, is the default.
/// </summary>
public enum EssenceSourceEnum
{
    shop,
    offers,
    dino
}
