/// <summary>
/// Width and height of a widget in pixels, e.g. a card number sprite or the tutorial ring.
/// </summary>
public struct Dimension
{
    public int x;
    public int y;

    public Dimension(int x, int y)
    {
        this.x = x;
        this.y = y;
    }
}
