/*
 * Checks that CompleteCardDeckList reads a deal of two slash-separated groups of comma-separated
 * suit:number cards into one list in order, and that bad input throws: a deal with no slash throws
 * IndexOutOfRangeException, and a non-numeric card number throws FormatException.
 */
using System;
using System.Text;
using Xunit;

public class CardDealTests
{
    [Fact]
    public void DealParsesBothGroupsInOrder()
    {
        var deal = new CompleteCardDeckList(new StringBuilder("C:1,S:13/H:12,D:2"));

        // The two cards before the slash come first and the two after it follow: C:1 at 0, S:13 at
        // 1, H:12 at 2, D:2 at 3.
        Assert.Equal(4, deal._dataList.Count);
        Assert.Equal(POOL_NAME.CLOVER, deal._dataList[0]._poolName);
        Assert.Equal(13, deal._dataList[1]._cardNum);
        Assert.Equal(POOL_NAME.HEART, deal._dataList[2]._poolName);
        Assert.Equal(2, deal._dataList[3]._cardNum);
    }

    [Fact]
    public void MalformedDealThrows()
    {
        Assert.ThrowsAny<IndexOutOfRangeException>(() => new CompleteCardDeckList(new StringBuilder("C:1,S:13")));
        Assert.ThrowsAny<FormatException>(() => new CompleteCardDeckList(new StringBuilder("C:x/H:1")));
    }
}
