/// <summary>
/// Four movement directions plus None, which is the zero default.
/// </summary>
public enum Direction
{
    None,
    Left,
    Right,
    Up,
    Down
}
