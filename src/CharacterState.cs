/// <summary>
/// The four states a character can be in, from waiting to start to dead.
/// </summary>
public enum CharacterState
{
    WaitingToStart,
    Simulating,
    Dying,
    Dead
}
