/// <summary>
/// Which way the player faces.
/// </summary>
public enum Direction
{
    FORWARD,
    BACK,
    LEFT,
    RIGHT
}
