/// <summary>
/// Three lanes, Left, Mid and Right, with underlying values 0, 1 and 2.
/// </summary>
public enum CarLine
{
    Left,
    Mid,
    Right
}
