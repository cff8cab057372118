/// <summary>
/// The lower-case names are used as animation clip names (Upgrade) and icon sprite names
/// (UpgradeIcon: name + "Icon"). none is never collected.
/// </summary>
public enum UpgradeType
{
    forward,
    frequency,
    spread,
    homing,
    shield,
    nuke,
    none
}
