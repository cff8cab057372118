/// <summary>
/// Six spawn group types; GameScene assigns one to each group it builds.
/// </summary>
public enum SpawnGroupType
{
    TopMotorcycle,
    TopCars,
    LoopingATV,
    DrivingCar,
    ZigZagMotorcycle,
    SteamRoller
}
