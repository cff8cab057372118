/// <summary>
/// Enemy kinds; None comes first, so it is the default value.
/// </summary>
public enum EnemyType
{
    None,
    Motorcycle,
    Tank,
    Car,
    ATV,
    Truck
}
