/// <summary>
/// The colours of the socket stones: Blue gives attack, Red health, Brown defence.
/// </summary>
public enum SocketColour
{
    Blue = 0,
    Red = 1,
    Brown = 2,
}
