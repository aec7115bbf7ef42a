/// <summary>
/// One entry of the daily reward draw: what it gives, how many, and its weight in the draw.
/// </summary>
public struct DailyPresentInfo
{
    public DAILY_KIND _kind;
    public int _count;
    public int _rate;

    public DailyPresentInfo(DAILY_KIND kind, int count, int rate)
    {
        _kind = kind;
        _count = count;
        _rate = rate;
    }
}
