using System.Linq;
using UnityEngine;
using Xunit;

public class RoundTests
{
    const string TouchToStart = "click \"UI Root/IngameUI/TouchToStart\"";
    const string EmptyStock = "click \"UI Root/CardParent/CardManager/BackCard/Back\"";

    static CardManager Cards => CardManager.Instance;
    static StageManager Stage => Object.FindObjectOfType<StageManager>();

    // The host path of an object: "name#N" is the N-th active child of that name.
    static string PathOf(Transform t)
    {
        string path = "";
        for (; t != null; t = t.parent)
        {
            int nth = 1;
            for (int i = 0; t.parent != null && t.parent.GetChild(i) != t; i++)
                if (t.parent.GetChild(i).name == t.name && t.parent.GetChild(i).gameObject.activeSelf) nth++;
            path = "/" + t.name + (nth > 1 ? "#" + nth : "") + path;
        }
        return "click \"" + path.Substring(1) + "\"";
    }

    static string Tap(CCard card) => GameRun.Do(PathOf(card.transform), "wait 1");

    static CCard TopOfStock => Cards.AppearCardList.Where(c => c._status == CARD_STATUS.BACK).OrderBy(c => c._depth).LastOrDefault();

    static string Board() => string.Join("|", Cards.WholeCardList.Select(c => $"{c._index}{c._poolName}{c._cardNum}{c._status}{c._position}{c._cardLine}"))
        + string.Join("|", Cards.LineCardList.Concat(Cards.ResultCardList).Select(l => string.Join(",", l.Select(c => c._index))))
        + string.Join(",", Cards.AppearCardList.Select(c => c._index)) + "/" + (Cards._appear1Card == null ? -1 : Cards._appear1Card._index);

    // A returning player in the lobby closes today's mission board, then touches the table.
    static void StartRound(System.Action<AppManager> setUp = null)
    {
        GameRun.StartInLobby();
        Assert.Equal("ui_popup_mission", GameRun.Popup);
        GameRun.Do("send \"UI Root/ui_popup_mission\" OnClickClose", "wait 1");
        setUp?.Invoke(AppManager.Instance);
        Assert.DoesNotContain("xception", GameRun.Do(TouchToStart, "wait 3"));
    }

    [Fact]
    public void TouchToStartDealsAPreparedDeckAndCountsTheGame()
    {
        StartRound(app => { app.UserDailyMission.SetDailyGamePlay(true); app.UserDailyMission.SetDescDailyGamePlay(3); });
        int games = AppManager.Instance.UserPlay.totalGameCount;

        Assert.Equal(GAME_STATUS.GAMEPLAY, GameRun.Stage);
        Assert.Equal(28, Cards.CardBaseList.Count);
        Assert.Equal(24, Cards.AppearCardList.Count);
        Assert.True(Cards.LineCardList.Select(l => l.Count).SequenceEqual(new[] { 1, 2, 3, 4, 5, 6, 7 }));
        string deck = Resources.Load<TextAsset>("Deck/OneCard/" + Cards._oneCardRandomIndex).text.Split('@')[Cards._oneCardGameNumber];
        Assert.Equal(string.Concat(deck.Where(char.IsLetterOrDigit)),
            string.Concat(Cards.WholeCardList.Select(c => c._poolName.ToString()[0] + c._cardNum.ToString())));

        GameRun.Do(PathOf(TopOfStock.transform), "wait 3"); // the clock starts with the first move
        Assert.True(Stage._gameTime >= 2);
        Assert.Contains("Label \"00:0" + (int)Stage._gameTime + "\"", GameRun.Do("tree \"UI Root/TopPanel/Time\""));

        GameRun.Do("quit");
        GameRun.Start(GameRun.Data);
        GameRun.Do("wait 10");
        Assert.Equal(games, AppManager.Instance.UserPlay.totalGameCount);
        Assert.Equal(1, games);
        Assert.Equal(1, AppManager.Instance.UserDailyMission._currentDailyGamePlay);
    }

    // Coins a tap earns by the rule: +5 to a foundation, +1 waste to column, +2 for a turned card
    // or an emptied column (a lone king gains nothing by moving to another empty column).
    static int Reward(CCard c, CARD_POSITION to, CCard parent)
    {
        int coins = to == CARD_POSITION.RESULT ? 5 : c._position == CARD_POSITION.TOP ? 1 : 0;
        if (parent != null && parent._status == CARD_STATUS.BACK) coins += 2;
        if (c._position == CARD_POSITION.BOTTOM && parent == null && !(c._cardNum == 13 && to == CARD_POSITION.BOTTOM)) coins += 2;
        return coins;
    }

    [Fact]
    public void TapsMoveDrawAndRecycleByTheCoinRules()
    {
        StartRound();

        // Draw: the face-down top of the stock turns up on the waste.
        CCard drawn = TopOfStock;
        Tap(drawn);
        Assert.Same(drawn, Cards._appear1Card);
        Assert.Equal(CARD_STATUS.FRONT, drawn._status);
        Assert.Equal(1, Cards.MoveInfoStack.Count);
        Assert.Equal(0, Stage._coin);

        // A tap on a movable card: draw until some column top or the waste card can go somewhere.
        bool moved = false;
        while (!moved && TopOfStock != null)
        {
            var tops = Cards.LineCardList.Where(l => l.Count > 1 || l.Count == 1 && l[0]._cardNum < 13).Select(l => l.Last()).Append(Cards._appear1Card);
            foreach (CCard c in tops.Where(c => c != null))
            {
                int coin = Stage._coin, moves = Cards.MoveInfoStack.Count;
                CARD_POSITION from = c._position;
                CCard parent = Cards.WholeCardList.FirstOrDefault(p => p._childCard == c);
                Tap(c);
                if (Cards.MoveInfoStack.Count == moves)
                    continue;
                Assert.Equal(coin + Reward(c, c._position, parent) - (from == CARD_POSITION.TOP && c._position == CARD_POSITION.BOTTOM ? 0 : 0), Stage._coin);
                Assert.Equal(c._index, Cards.MoveInfoStack.Peek()._myIndex);
                Assert.Equal(coin, Cards.MoveInfoStack.Peek()._coin);
                Assert.Equal(Reward(c, c._position, parent) > 0 ? 1 : 0, Stage._combo);
                moved = true;
                break;
            }
            if (!moved)
                Tap(TopOfStock);
        }
        Assert.True(moved);

        // Recycle: a pass that played no waste card costs 3 coins.
        for (int pass = 0; pass < 2; pass++)
        {
            while (TopOfStock != null)
                Tap(TopOfStock);
            int coin = Stage._coin;
            GameRun.Do(EmptyStock, "wait 1");
            Assert.All(Cards.AppearCardList, c => Assert.Equal(CARD_STATUS.BACK, c._status));
            Assert.Null(Cards._appear1Card);
            Assert.Equal((int)INDEX_KIND.APPEARBASE, Cards.MoveInfoStack.Peek()._resultIndex);
            if (pass == 1)
                Assert.Equal(Mathf.Max(coin - 3, 0), Stage._coin);
        }
    }
}
