/*
 * Plays rounds through the host to check the hint, undo and shuffle items, the no-item popup and
 * auto-complete wins. Most tests start a returning player in the lobby with chosen item counts.
 * They then either start a fresh round or write a crafted GameSaveData, quit, and start again on
 * the same save folder so that the game resumes that board. Item use is checked by the count on
 * the button or in UserItem, by a mission counter, and in some tests by the count after another
 * restart, which shows that it was saved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ItemAndResultTests
{
    // A game saved one step before the win, through the game's own save path (GameSaveData in
    // EncryptedPlayerPrefs): ace to queen of each suit on the foundations, the four kings face
    // up alone on lines 1-4, the stock empty; asked: the auto-complete question was already reached.
    static void SaveNearWonGame(int coin, float time, bool asked = true)
    {
        // Fields not set here keep GameSaveData's defaults. The coin and time become the resumed
        // round's running totals.
        var d = new GameSaveData { _gameClear = asked, _appear1Card = -1, _appear2Card = -1, _coin = coin, _gameTime = time };
        // The game expects seven tableau lines and four foundation lists, each set to an empty
        // list, so that every Add below has a list to go to.
        d._lineCardList = Enumerable.Range(0, 7).Select(_ => new List<int>()).ToArray();
        d._resultCardList = Enumerable.Range(0, 4).Select(_ => new List<int>()).ToArray();
        d._cardLineCount = new[] { 1, 1, 1, 1, 0, 0, 0 };
        d._botBaseCollider = new[] { false, false, false, false, true, true, true };
        var suits = new[] { POOL_NAME.HEART, POOL_NAME.SPADE, POOL_NAME.DIAMOND, POOL_NAME.CLOVER };
        for (int s = 0; s < 4; s++)
            for (int n = 1; n <= 13; n++)
            {
                // Indexes run suit by suit, 13 cards each. For example, the heart ace is 0*13+1-1
                // = 0 and the spade king is 1*13+13-1 = 25.
                int i = s * 13 + n - 1;
                // Each foundation card from two to queen lies on the card before it in its suit (i
                // - 1). Aces start their foundation and kings start their line, so both have
                // parent -1. The depth grows with the rank: the queen is 72 and a king is 78.
                bool king = n == 13;
                d._wholeCardInfo.Add(new SAVE_CARD_INFO
                {
                    _index = i, _isActive = true, _isActiveCard = true, _cardNum = n, _poolName = suits[s],
                    _status = CARD_STATUS.FRONT, _depth = n * 6, _line = (CARD_LINE)s,
                    _position = king ? CARD_POSITION.BOTTOM : CARD_POSITION.RESULT,
                    _parentCardIndex = n == 1 || king ? -1 : i - 1,
                    _basePosLine = king ? (CARD_LINE)s : CARD_LINE.NONE,
                    _resultPosLine = n == 1 ? (CARD_LINE)s : CARD_LINE.NONE,
                });
                (king ? d._lineCardList : d._resultCardList)[s].Add(i);
                (king ? d._cardBaseList : d._upCardBaseList).Add(i);
            }
        // Written through the game's own ConvertData and EncryptedPlayerPrefs so that the next
        // start reads it as a saved game. PlayerPrefs.Save writes it before the test quits.
        EncryptedPlayerPrefs.SetString("SAVED_GAME_DATA", ConvertData.SaveData(d));
        PlayerPrefs.Save();
    }

    /// <summary>
    /// The progress count of one mission category. These tests read 1 after a win, 8 after a
    /// shuffle, 9 after a hint and 10 after an undo.
    /// </summary>
    static int Mission(int category) { return AppManager.Instance.UserMission.MissionData[category].count; }

    // A returning player's round, started at TouchToStart once today's mission board is closed,
    // with the given items.
    static CardManager StartRound(int items)
    {
        // The item counts are set inside the setUp callback because StartInLobby saves the user
        // info after calling it, so the counts carry into the round.
        GameRun.StartInLobby(app => { app.UserItem.hint = items; app.UserItem.undo = items; app.UserItem.shuffle = items; });
        GameRun.Do("click \"UI Root/ui_popup_mission/Bg/btn_close\"", "wait 1", "click \"UI Root/IngameUI/TouchToStart\"", "wait 6");
        // Any later item tap is only meaningful during play, so the test stops here if the round
        // did not start.
        Assert.Equal(GAME_STATUS.GAMEPLAY, GameRun.Stage);
        return UnityEngine.Object.FindObjectOfType<CardManager>();
    }

    [Fact]
    public void HintShowsAMoveAndTakesOneItem()
    {
        GameRun.StartInLobby(app => app.UserItem.hint = 2);
        // The saved flag is false, so the auto-complete question has not been reached and the
        // resumed board stays open to a hint.
        SaveNearWonGame(0, 30f, false);
        GameRun.Do("quit");
        // Starting again on the same save folder makes the game load the board just written.
        GameRun.Start(GameRun.Data);
        // Two frames let the hint appear before the button's tree is dumped.
        string output = GameRun.Do("wait 10", "click \"UI Root/BotUI/ItemIcons/Hint\"", "frames 2", "tree \"UI Root/BotUI/ItemIcons/Hint\"");

        // The hint count shown on the button drops from 2 to 1.
        Assert.Contains("Label \"1\"", output);
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<CObject>(), c => c.name.Contains("HEARTHINT"));
        Assert.Equal(1, Mission(9));
        GameRun.Do(GameRun.Click(UnityEngine.Object.FindObjectsOfType<CCard>().First(c => c._cardNum == 13).transform), "wait 3"); // a move ends the hint
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<CHintCard>());
        GameRun.Do("quit");
        GameRun.Start(GameRun.Data);
        // The count is still 1 after a restart, so the used hint was saved.
        Assert.Equal(1, AppManager.Instance.UserItem.hint);
    }

    // A king lying on a face-down card in line 1 has the empty lines to its right to go to; the
    // other 50 cards wait face down in the stock.
    [Fact]
    public void HintOffersAKingAnEmptyLineToItsRight()
    {
        GameRun.StartInLobby(app => app.UserItem.hint = 2);
        var d = new GameSaveData { _appear1Card = -1, _appear2Card = -1, _gameTime = 30f };
        d._lineCardList = Enumerable.Range(0, 7).Select(_ => new List<int>()).ToArray();
        d._resultCardList = Enumerable.Range(0, 4).Select(_ => new List<int>()).ToArray();
        d._cardLineCount = new[] { 2, 0, 0, 0, 0, 0, 0 };
        d._botBaseCollider = new[] { false, true, true, true, true, true, true };
        var suits = new[] { POOL_NAME.HEART, POOL_NAME.SPADE, POOL_NAME.DIAMOND, POOL_NAME.CLOVER };
        for (int i = 0; i < 52; i++)
        {
            bool inLine = i == 40 || i == 12; // the clover 2 face down, the heart king on it
            // The cards follow from i % 13 + 1 and suits[i / 13]. Index 40 gives 40 % 13 + 1 = 2
            // and suits[3], the clover 2, and index 12 gives 13 and suits[0], the heart king. Only
            // the king is face up and playable.
            d._wholeCardInfo.Add(new SAVE_CARD_INFO
            {
                _index = i, _isActive = true, _isActiveCard = i == 12, _cardNum = i % 13 + 1, _poolName = suits[i / 13],
                _status = i == 12 ? CARD_STATUS.FRONT : CARD_STATUS.BACK, _depth = i == 12 ? 12 : 6,
                _position = inLine ? CARD_POSITION.BOTTOM : CARD_POSITION.TOP, _line = CARD_LINE.ONE,
                _parentCardIndex = i == 12 ? 40 : -1, _basePosLine = i == 40 ? CARD_LINE.ONE : CARD_LINE.NONE, _resultPosLine = CARD_LINE.NONE,
            });
            (inLine ? d._cardBaseList : d._appearCardList).Add(i);
        }
        // Bottom to top: the king (12) is listed after the card it lies on (40).
        d._lineCardList[0].AddRange(new[] { 40, 12 });
        EncryptedPlayerPrefs.SetString("SAVED_GAME_DATA", ConvertData.SaveData(d));
        GameRun.Do("quit");
        GameRun.Start(GameRun.Data);
        GameRun.Do("wait 10", "click \"UI Root/BotUI/ItemIcons/Hint\"", "frames 2");

        // One of the two hints was spent, so a move was found for the king.
        Assert.Equal(1, AppManager.Instance.UserItem.hint);
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<CObject>(), c => c.name.Contains("HEARTHINT"));
    }

    [Fact]
    public void UndoTakesBackTheStockPassAndItsCoins()
    {
        CardManager cards = StartRound(2);
        const string Back = "click \"UI Root/CardParent/CardManager/BackCard/Back\"";
        // Taps the stock until no card in AppearCardList is still face down, at most 30 times, so
        // that the next tap is a pass over an emptied stock.
        for (int n = 0; n < 30 && cards.AppearCardList.Any(c => c._status == CARD_STATUS.BACK); n++)
            GameRun.Do(Back, "wait 1"); // the stock's top card takes the tap
        // Setting 50 coins just before the pass makes its cost readable: 50 - 3 = 47.
        UnityEngine.Object.FindObjectOfType<StageManager>().SetGameCoin(50);
        // A stock pass (AppearCard, the empty stock's base) with no waste card played costs 3 coins.
        GameRun.Do(Back, "wait 1");
        Assert.Equal(47, UnityEngine.Object.FindObjectOfType<StageManager>()._coin);

        GameRun.Do("click \"UI Root/BotUI/ItemIcons/Undo\"", "wait 2");

        // The undo restores the coins to 50 and brings back a shown stock card.
        Assert.Equal(50, UnityEngine.Object.FindObjectOfType<StageManager>()._coin);
        Assert.NotNull(cards._appear1Card);
        Assert.Equal(1, AppManager.Instance.UserItem.undo);
        Assert.Equal(1, Mission(10));
    }

    [Fact]
    public void ShuffleRedealsHiddenCardsAndTakesOneItem()
    {
        CardManager cards = StartRound(1);
        // A snapshot of the stock's cards in order. Comparing it after the shuffle shows whether
        // the hidden cards were dealt again.
        string before = string.Join(",", cards.AppearCardList.Select(c => c._poolName + ":" + c._cardNum));
        GameRun.Do("click \"UI Root/BotUI/ItemIcons/Shuffle\"", "wait 8");

        Assert.NotEqual(before, string.Join(",", cards.AppearCardList.Select(c => c._poolName + ":" + c._cardNum)));
        Assert.Equal(0, AppManager.Instance.UserItem.shuffle);
        Assert.Equal(1, Mission(8));
        // The round comes back to play once the shuffle has finished.
        Assert.Equal(GAME_STATUS.GAMEPLAY, GameRun.Stage);
    }

    [Theory]
    [InlineData("Hint"), InlineData("Undo"), InlineData("Shuffle")]
    public void WithoutItemsTheNoItemPopupOffersTheShop(string item)
    {
        StartRound(0);
        GameRun.Do("click \"UI Root/CardParent/CardManager/BackCard/Back\"", "wait 1");
        string output = GameRun.Do("click \"UI Root/BotUI/ItemIcons/" + item + "\"", "wait 1", "tree \"UI Root/ui_popup_common\"");
        // The expected text comes from the game's own text table under a key such as "nohintitem"
        // for Hint, so the check follows the table rather than fixed English.
        Assert.Contains("ui_text \"" + UnitySingleton<DataManager>.Instance.GetGameText("no" + item.ToLower() + "item"), output);

        GameRun.Do("click \"UI Root/ui_popup_common/btn_ok\"", "wait 1");
        // The popup's OK button leads straight to the shop.
        Assert.Equal("ui_popup_shop", GameRun.Popup);
    }

    [Fact]
    public void AutoCompleteWinsAndOkCreditsTheResult()
    {
        // Starting with 10 coins makes the credit visible after the restart: 10 plus the result's
        // 640 gives the 650 checked below.
        GameRun.StartInLobby(app => { app.UserItem.coin = 10; });
        SaveNearWonGame(120, 95f);
        GameRun.Do("quit");
        GameRun.Start(GameRun.Data);
        // The save was written with the question already reached, so the prompt shows as soon as
        // the round resumes.
        string output = GameRun.Do("wait 10", "tree \"UI Root/ui_popup_common\"");
        Assert.Contains("Finish the game automatically?", output);

        GameRun.Do("click \"UI Root/ui_popup_common/btn_ok\"", "wait 15");
        Assert.Equal(GAME_STATUS.RESULT, GameRun.Stage);
        Assert.Contains("Coin \"640\"", GameRun.Do("tree \"UI Root/Result\""));

        GameRun.Do("click \"UI Root/Result/UIObject/OkBtn\"", "wait 5");
        // After OK the game goes to the lobby or to the menu purchase, and either is accepted.
        Assert.Contains(GameRun.Stage, new[] { GAME_STATUS.LOBBY, GAME_STATUS.MENU_PURCHASE });
        GameRun.Do("quit");
        GameRun.Start(GameRun.Data);
        // All of these are read after a restart, so each credit was saved: 650 coins, one star, a
        // streak and a win count of 1, and one win for mission 1.
        Assert.Equal(650, AppManager.Instance.UserItem.coin);
        Assert.Equal(1, AppManager.Instance.UserItem.star);
        Assert.Equal(1, AppManager.Instance.UserPlay.winningStreak);
        Assert.Equal(1, AppManager.Instance.UserPlay.winGameCount);
        Assert.Equal(1, Mission(1));
    }

    // The victory animation runs over five seconds; a tap anywhere, even one that reaches no
    // button, ends it and shows the result at once.
    [Fact]
    public void ATapAnywhereSkipsTheVictoryAnimation()
    {
        GameRun.StartInLobby();
        SaveNearWonGame(0, 30f);
        GameRun.Do("quit");
        GameRun.Start(GameRun.Data);
        GameRun.Do("wait 10", "click \"UI Root/ui_popup_common/btn_ok\"");
        // Steps one frame at a time until the victory animation starts, at most 600 frames, which
        // is ten seconds at the fixed 1/60 s frame.
        for (int n = 0; n < 600 && GameRun.Stage != GAME_STATUS.CARD_DIRECT; n++)
            GameRun.Do("frames 1");
        // One second in, the animation is still within its five seconds.
        GameRun.Do("wait 1");
        Assert.Equal(GAME_STATUS.CARD_DIRECT, GameRun.Stage);

        // A click on the root hits no button, and the host reports it as such.
        Assert.Contains("tap reached nothing", GameRun.Do("click \"UI Root\""));
        Assert.Equal(GAME_STATUS.RESULT, GameRun.Stage);
    }

    [Fact]
    public void CancelledAutoCompleteLeavesTheManualButton()
    {
        GameRun.StartInLobby();
        SaveNearWonGame(0, 30f);
        GameRun.Do("quit");
        GameRun.Start(GameRun.Data);
        // Cancelling the question must leave the round in play instead of ending it.
        GameRun.Do("wait 10", "click \"UI Root/ui_popup_common/btn_cancel\"", "wait 1");
        Assert.Equal(GAME_STATUS.GAMEPLAY, GameRun.Stage);

        // The manual AutoComplete button finishes the round just as accepting the question does.
        GameRun.Do("click \"UI Root/BotUI/ItemIcons/AutoComplete\"", "wait 15");
        Assert.Equal(GAME_STATUS.RESULT, GameRun.Stage);
    }
}
