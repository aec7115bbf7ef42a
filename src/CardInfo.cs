/*
 * Plain data carriers for card state: a suit pool and number pair, a deck list parsed from text, a
 * snapshot of a card's number colour and position, and a serializable record of one card move.
 */
using System.Collections.Generic;
using System.Text;

public class PreShuffleInfo
{
    public POOL_NAME _poolName;
    public int _cardNum;
}

public struct CompleteCardDeckList
{
    public List<CompleteCardInfo> _dataList;

    /// <summary>
    /// Expects text like "S:1,H:13/C:2". The part before the first '/' and the part after it are
    /// each a comma list of suit letter and number, added in that order; text after a second '/' is
    /// ignored. Input without '/' or an entry without ':' throws index errors, and a non-numeric
    /// number throws a format error.
    /// </summary>
    public CompleteCardDeckList( StringBuilder data )
    {
        _dataList = new List<CompleteCardInfo>();

        string[] dataArray = data.ToString().Split('/');

        CompleteCardInfo temp = new CompleteCardInfo();

        string[] values = dataArray[0].Split(',');

        for ( int i = 0; i < values.Length; i++ )
        {
            string[] subValue = values[i].Split(':');

            // An unrecognised letter leaves _poolName at the default of a new CompleteCardInfo.
            switch ( subValue[0] )
            {
                case "C":
                    temp._poolName = POOL_NAME.CLOVER;
                    break;
                case "S":
                    temp._poolName = POOL_NAME.SPADE;
                    break;
                case "D":
                    temp._poolName = POOL_NAME.DIAMOND;
                    break;
                case "H":
                    temp._poolName = POOL_NAME.HEART;
                    break;
            }

            temp._cardNum = System.Convert.ToInt32( subValue[1] );

            _dataList.Add( temp );
            // Start each entry fresh, so nothing carries over from the previous one.
            temp = new CompleteCardInfo();
        }

        values = dataArray[1].Split(',');

        for ( int i = 0; i < values.Length; i++ )
        {
            string[] subValue = values[i].Split(':');

            switch ( subValue[0] )
            {
                case "C":
                    temp._poolName = POOL_NAME.CLOVER;
                    break;
                case "S":
                    temp._poolName = POOL_NAME.SPADE;
                    break;
                case "D":
                    temp._poolName = POOL_NAME.DIAMOND;
                    break;
                case "H":
                    temp._poolName = POOL_NAME.HEART;
                    break;
            }

            temp._cardNum = System.Convert.ToInt32( subValue[1] );

            _dataList.Add( temp );
            temp = new CompleteCardInfo();
        }
    }
}

public struct SHUFFLE_BOTTOM_CARD_INDEX
{
    public POOL_NAME _poolName;
    public int _cardNum;
    public UnityEngine.Color _color;
    public float _x, _y;

    public SHUFFLE_BOTTOM_CARD_INDEX( CCard card )
    {
        _poolName = card._poolName;
        _cardNum = card._cardNum;
        // Only the card's world x and y are kept; z is dropped.
        _color = card._numberSpr.color;
        _x = card._transform.position.x;
        _y = card._transform.position.y;
    }
}

[System.Serializable]
public struct MOVE_INFO
{
    public int _myIndex;            // 내 인덱스
    public int _preIndex;           // 이전에 놓인 인덱스
    public int _resultIndex;        // 내 부모인덱스
    public int _depth;              // 뎁스
    public bool _parentIsBack;      // 내 부모의 뒤집기 유무
    public CARD_STATUS _status;     // 놓인곳
    public CARD_POSITION _position; // 방향
    public CARD_LINE _lineIndex;    // 라인
    public int _gameKindThree_PreIndex;
    public int _coin;
    public int _preResultCount;       

    /// <summary>
    /// Parameter order differs from field order: gameKindThree_PreIndex and coin come before
    /// status, pos and lineIndex.
    /// </summary>
    public MOVE_INFO( int myIndex, int pre, int result, int depth, bool parentIsBack, int gameKindThree_PreIndex, int coin, CARD_STATUS status, CARD_POSITION pos, CARD_LINE lineIndex, int preResultCount )
    {
        _myIndex = myIndex;
        _preIndex = pre;
        _resultIndex = result;
        _depth = depth;
        _parentIsBack = parentIsBack;
        _status = status;
        _position = pos;
        _lineIndex = lineIndex;
        _gameKindThree_PreIndex = gameKindThree_PreIndex;
        _coin = coin;
        _preResultCount = preResultCount;
    }
}
