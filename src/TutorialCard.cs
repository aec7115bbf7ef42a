/// <summary>
/// One scripted tutorial move: the card (pool and number) and where it is meant to go.
/// </summary>
public struct TutorialCard
{
    public POOL_NAME _poolName;
    public int _cardNum;
    public TUTORIAL_POS_KIND _posKind;
    public int _lineNum;

    public TutorialCard(POOL_NAME poolName, int cardNum, TUTORIAL_POS_KIND posKind, int lineNum)
    {
        _poolName = poolName;
        _cardNum = cardNum;
        _posKind = posKind;
        _lineNum = lineNum;
    }
}
