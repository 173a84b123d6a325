/// <summary>
/// The option screen's tabs; PanelOption maps each value's index through tabToggles to a toggle.
/// </summary>
public enum OptionTabs
{
    Shop,
    Map,
    Bag
}
