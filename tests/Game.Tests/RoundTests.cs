using System.Linq;
using UnityEngine;
using Xunit;

public class RoundTests
{
    const string TouchToStart = "click \"UI Root/IngameUI/TouchToStart\"";
    const string EmptyStock = "click \"UI Root/CardParent/CardManager/BackCard/Back\"";

    static CardManager Cards => CardManager.Instance;
    static StageManager Stage => Object.FindObjectOfType<StageManager>();

    static string Tap(CCard card) => GameRun.Do(GameRun.Click(card.transform), "wait 1");

    static CCard TopOfStock => Cards.AppearCardList.Where(c => c._status == CARD_STATUS.BACK).OrderBy(c => c._depth).LastOrDefault();

    static string Board() => string.Join("|", Cards.WholeCardList.Select(c => $"{c._index}{c._poolName}{c._cardNum}{c._status}{c._position}{c._cardLine}^{c._parentCard?._index}"))
        + string.Join("|", Cards.LineCardList.Concat(Cards.ResultCardList).Select(l => string.Join(",", l.Select(c => c._index))))
        + string.Join(",", Cards.AppearCardList.Select(c => c._index)) + "/" + (Cards._appear1Card == null ? -1 : Cards._appear1Card._index);

    // A returning player in the lobby closes today's mission board, then touches the table.
    static void StartRound(System.Action<AppManager> setUp = null)
    {
        GameRun.StartInLobby();
        Assert.Equal("ui_popup_mission", GameRun.Popup);
        GameRun.Do("click \"UI Root/ui_popup_mission/Bg/btn_close\"", "wait 1");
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
        string screen = GameRun.Do("tree \"UI Root/CardParent/CardManager\""); // face-down cards show their back only
        Assert.Equal((7, 45), (screen.Split("Number [").Length - 1, screen.Split("Back [").Length - 1));
        string deck = Resources.Load<TextAsset>("Deck/OneCard/" + Cards._oneCardRandomIndex).text.Split('@')[Cards._oneCardGameNumber];
        Assert.Equal(string.Concat(deck.Where(char.IsLetterOrDigit)),
            string.Concat(Cards.WholeCardList.Select(c => c._poolName.ToString()[0] + c._cardNum.ToString())));

        GameRun.Do(GameRun.Click(TopOfStock.transform), "wait 3"); // the clock starts with the first move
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
    static int Reward(CCard c, CARD_POSITION from, CARD_POSITION to, bool parentWasBack, bool lone)
    {
        int coins = to == CARD_POSITION.RESULT ? 5 : from == CARD_POSITION.TOP ? 1 : 0;
        if (parentWasBack) coins += 2;
        if (from == CARD_POSITION.BOTTOM && lone && !(c._cardNum == 13 && to == CARD_POSITION.BOTTOM)) coins += 2;
        return coins;
    }

    // Taps the column tops and the waste card, drawing from the stock (and recycling it) between
    // rounds, until a tap moves a card (not the one moved last, which may only go back); returns
    // the coins the rule gives for that move.
    static CCard _moved;
    static int PlayAMove()
    {
        for (int round = 0; round < 80; round++)
        {
            var tops = Cards.LineCardList.Where(l => l.Count > 1 || l.Count == 1 && l[0]._cardNum < 13).Select(l => l.Last()).Append(Cards._appear1Card);
            foreach (CCard c in tops.Where(c => c != null && c != _moved).ToList())
            {
                int moves = Cards.MoveInfoStack.Count;
                CARD_POSITION from = c._position;
                CCard parent = Cards.WholeCardList.FirstOrDefault(p => p._childCard == c);
                bool parentWasBack = parent != null && parent._status == CARD_STATUS.BACK;
                Tap(c);
                if (Cards.MoveInfoStack.Count == moves)
                    continue;
                Assert.Equal(c._index, Cards.MoveInfoStack.Peek()._myIndex);
                _moved = c;
                return Reward(c, from, c._position, parentWasBack, parent == null);
            }
            GameRun.Do(TopOfStock == null ? EmptyStock : GameRun.Click(TopOfStock.transform), "wait 1");
        }
        throw new Xunit.Sdk.XunitException("no move found");
    }

    // A device that groups digits with a dot counts the round's coins on past 1,000.
    [Fact]
    public void CoinLabelCountsOnWhereDigitsGroupWithADot()
    {
        var culture = System.Globalization.CultureInfo.CurrentCulture;
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        try
        {
            StartRound();
            Stage.SetGameCoin(1500);
            GameRun.Do("wait 1");
            Stage.SetAddGameCoin(5);
            Assert.Contains("Label \"1.505\"", GameRun.Do("wait 1", "tree \"UI Root/TopPanel/Coin\""));
        }
        finally
        {
            System.Globalization.CultureInfo.CurrentCulture = culture;
        }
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
        Assert.Single(Cards.MoveInfoStack);
        Assert.Equal(0, Stage._coin);

        // A tap on a movable card: the coins change by the rule, the move is pushed for undo with
        // the coins before it, and a move that earns something counts a combo.
        int coin = Stage._coin;
        int reward = PlayAMove();
        Assert.Equal(coin + reward, Stage._coin);
        Assert.Equal(coin, Cards.MoveInfoStack.Peek()._coin);
        Assert.Equal(reward > 0, Stage._combo > 0);
        for (int n = 0; Stage._coin < 6 && n < 20; n++)
            PlayAMove();

        // Recycle: a pass that played no waste card costs 3 coins.
        for (int pass = 0; pass < 2; pass++)
        {
            for (int n = 0; TopOfStock != null; n++)
            {
                Assert.True(n < 30, $"stuck: proc {Cards._isCardProcessing} click {Cards._clickCardIndex} canAppear {Cards._canAppearCard} popup {GameRun.Popup} state {GameRun.Stage} clear {Cards._gameClear}");
                Tap(TopOfStock);
            }
            coin = Stage._coin;
            GameRun.Do(EmptyStock, "wait 1");
            Assert.All(Cards.AppearCardList, c => Assert.Equal(CARD_STATUS.BACK, c._status));
            Assert.Null(Cards._appear1Card);
            Assert.Equal((int)INDEX_KIND.APPEARBASE, Cards.MoveInfoStack.Peek()._resultIndex);
            if (pass == 1)
                Assert.Equal(coin - 3, Stage._coin);
        }
    }

    // The face-down stock cards lie at one spot over the stock's Back: a finger on a card under the
    // top one, or on the Back, draws the top.
    [Fact]
    public void ATapUnderTheStockTopDrawsTheTop()
    {
        StartRound();
        CCard top = TopOfStock;
        CCard under = Cards.AppearCardList.Where(c => c._status == CARD_STATUS.BACK && c != top).OrderBy(c => c._depth).Last();
        Tap(under);
        Assert.Same(top, Cards._appear1Card);
        Assert.Equal((CARD_STATUS.FRONT, CARD_STATUS.BACK), (top._status, under._status));

        CCard next = TopOfStock;
        Assert.Contains("tap landed on", GameRun.Do(EmptyStock, "wait 1"));
        Assert.Same(next, Cards._appear1Card);
        Assert.Equal(CARD_STATUS.FRONT, top._status); // nothing recycled
    }

    [Fact]
    public void DrawModeSwitchesInSettingsAndInGame()
    {
        GameRun.StartInLobby();
        GameRun.Do("click \"UI Root/ui_popup_mission/Bg/btn_close\"", "wait 1",
            "click \"UI Root/BotUI/LobbyIcons/Setting\"", "wait 1",
            "click \"UI Root/ui_popup_config/Bg/GameMode/Right\"", "click \"UI Root/ui_popup_config/Bg/btn_close\"", "wait 1");
        Assert.Equal(GameMode.Three, AppManager.Instance.UserOption.game_mode);

        // The next deal comes from a three-card deck and a tap on the stock turns three cards.
        GameRun.Do(TouchToStart, "wait 3");
        string deck = Resources.Load<TextAsset>("Deck/ThreeCard/" + Cards._threeCardRandomIndex).text.Split('@')[Cards._threeCardGameNumber];
        Assert.Equal(string.Concat(deck.Where(char.IsLetterOrDigit)),
            string.Concat(Cards.WholeCardList.Select(c => c._poolName.ToString()[0] + c._cardNum.ToString())));
        Tap(TopOfStock);
        Assert.Equal(3, Cards._currentAppearIndex);
        Assert.Equal(3, Cards.AppearCardList.Count(c => c._status == CARD_STATUS.FRONT));
        Assert.Equal(3, Cards.MoveInfoStack.Count);

        // In game: the OkCancel "gamemodechange" switches back and deals again.
        GameRun.Do("click \"UI Root/BotUI/ItemIcons/GameMode\"", "wait 1");
        Assert.Contains("Switch to 1-card draw?", GameRun.Do("tree \"UI Root/ui_popup_common\""));
        GameRun.Do("click \"UI Root/ui_popup_common/btn_ok\"", "wait 3");
        Assert.Equal(GameMode.One, AppManager.Instance.UserOption.game_mode);
        Assert.Equal(GAME_STATUS.GAMEPLAY, GameRun.Stage);
        Assert.Empty(Cards.MoveInfoStack);
        Tap(TopOfStock);
        Assert.Equal(1, Cards._currentAppearIndex);

        GameRun.Do("quit");
        GameRun.Start(GameRun.Data);
        Assert.Equal(GameMode.One, AppManager.Instance.UserOption.game_mode);
    }

    [Fact]
    public void PauseSavesTheRoundAndTheNextStartResumesIt()
    {
        StartRound();
        for (int n = 0; Stage._coin == 0 && n < 20; n++)
            PlayAMove();
        GameRun.Do("wait 3");
        string board = Board();
        int coin = Stage._coin;
        var moves = Cards.MoveInfoStack.ToArray();
        float time = Stage._gameTime;
        Assert.True(time >= 2);

        GameRun.Do("pause", "quit");
        string output = GameRun.Start(GameRun.Data);
        for (int n = 0; n < 1200 && (Object.FindObjectOfType<StageManager>() == null || GameRun.Stage != GAME_STATUS.GAMEPLAY); n++)
            output += GameRun.Do("frames 1");
        Assert.DoesNotContain("xception", output);
        Assert.InRange(Stage._gameTime, time, time + 0.1f);
        Assert.Equal(board, Board());
        Assert.Equal(coin, Stage._coin);
        Assert.Equal(moves, Cards.MoveInfoStack.ToArray());
    }
}
