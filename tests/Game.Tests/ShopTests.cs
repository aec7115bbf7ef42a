/*
 * Checks in-app purchases through the shop popups, with the store's answer set by
 * StandInStore.AnswerPaidForTests; without that call an order comes back unpaid. Start clears
 * InappManager's static IAP fields. It then either opens a fresh lobby or quits and restarts from
 * saved data, which is how each test checks that a grant was written. Tap fails the test when the
 * game reports a refused tap or an error, and Buy adds the purchase_check confirmation. Says
 * builds each expected message from the game's own text table.
 */
using System;
using System.Reflection;
using UnityEngine.Purchasing;
using Xunit;

public class ShopTests
{
    const string Shop = "UI Root/ui_popup_shop";
    /// <summary>
    /// Rows are picked by a suffix such as #3 appended to this path.
    /// </summary>
    const string Grid = Shop + "/Bg/CardDeckShop/CardScrollObj/Scroll View/Grid/CardDeck(Clone)";
    const string Items = Shop + "/Bg/ItemShop/ItemScrollObj/ScrollView";
    const string Package = "UI Root/ui_popup_package";
    static AppManager App => AppManager.Instance;
    static DataManager Data => DataManager.Instance;

    // A returning player's lobby opens the daily mission board first; it covers the lobby.
    static string CloseMissionBoard() => Tap("UI Root/ui_popup_mission/Bg/btn_close");

    // InappManager keeps Unity IAP's controller in static fields, which outlive Headless.Reset (on a
    // device a start is a new process): cleared so that each start initialises the store again.
    static string Start(Action<AppManager> setUp = null, string data = null)
    {
        // Private static fields, so they are reached by reflection and set to null.
        foreach (string field in new[] { "m_StoreController", "m_StoreExtensionProvider" })
            typeof(InappManager).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        // With no data, a fresh lobby opens with setUp applied; with data, the running game is
        // quit and restarted from it, with ten seconds to reach the lobby.
        if (data == null)
            return GameRun.StartInLobby(setUp) + CloseMissionBoard();
        GameRun.Do("quit");
        return GameRun.Start(data) + GameRun.Do("wait 10");
    }

    // A finger's tap on the button, which must take it (not be refused or covered).
    static string Tap(string button)
    {
        string output = GameRun.Do($"click \"{button}\"", "wait 1");
        // Output holding "tap " (as in "tap reached nothing") or "error:" fails the test, with the
        // output as the message.
        Assert.False(output.Contains("tap ") || output.Contains("error:"), output);
        return output;
    }
    static string Ok() => Tap("UI Root/ui_popup_common/btn_ok");
    /// <summary>
    /// A property, so each read dumps the common popup's text as it is now.
    /// </summary>
    static string Text => GameRun.Do("tree \"UI Root/ui_popup_common/ui_text\"");
    /// <summary>
    /// Real newlines become a backslash and n, the form in which the text appears in tree output.
    /// </summary>
    static string Says(string key, params object[] args) => string.Format(Data.GetGameText(key), args).Replace("\n", "\\n");
    static int Count(PURCHASE_KIND kind) => Data.GetIabData((int)kind).count;

    static string Open(string shop) => GameRun.Do($"click \"UI Root/BotUI/LobbyIcons/{shop}\"", "wait 1");

    // Presses a buy button and confirms "purchase_check"; returns the answer shown.
    static string Buy(string button)
    {
        Tap(button);
        Assert.Contains(Says("purchase_check"), Text);
        Ok();
        return Text;
    }

    [Fact]
    public void ItemShopOrderAnsweredUnpaidIsCancelledAndGrantsNothing()
    {
        Start();
        Open("ItemShop");
        // No AnswerPaidForTests call here, so the order comes back unpaid and the game shows
        // ordercancel.
        Assert.Contains(Says("ordercancel"), Buy(Items + "/Grid/Hint/Button1"));
        Ok();

        Assert.Equal("ui_popup_shop", GameRun.Popup);
        Assert.Equal(0, App.UserItem.hint);
        Assert.False(App.UserOption.hasNoAdsItem);
    }

    [Theory]
    [InlineData("Grid/Hint/Button1", PURCHASE_KIND.HINT5, "addhint")]
    [InlineData("Grid/Undo/Button2", PURCHASE_KIND.UNDO25, "addundo")]
    [InlineData("Grid/Shuffle/Button1", PURCHASE_KIND.SHUFFLE5, "addshuffle")]
    [InlineData("ShopSpecial/Button1", PURCHASE_KIND.SPECIAL, "addspecial")]
    [InlineData("Grid/Star/Button2", PURCHASE_KIND.STAR500, "addstar")]
    public void PaidPurchaseGrantsTheTableCountAndSaves(string button, PURCHASE_KIND kind, string message)
    {
        Start(app => app.UserItem.star = 7);
        StandInStore.AnswerPaidForTests(true);
        Open("ItemShop");
        int n = Count(kind);

        // Three copies of n fill every placeholder that a message uses.
        Assert.Contains(Says(message, n, n, n), Buy(Items + "/" + button));
        Ok();

        // With table count n: HINT5 expects {n,0,0,7}, UNDO25 {0,n,0,7}, SHUFFLE5 {0,0,n,7},
        // SPECIAL {n,n,n,7} and STAR500 {0,0,0,7+n}, the 7 being the seeded stars.
        bool items = kind == PURCHASE_KIND.SPECIAL;
        var expected = new[] { kind == PURCHASE_KIND.HINT5 || items ? n : 0, kind == PURCHASE_KIND.UNDO25 || items ? n : 0,
            kind == PURCHASE_KIND.SHUFFLE5 || items ? n : 0, kind == PURCHASE_KIND.STAR500 ? 7 + n : 7 };
        Start(data: GameRun.Data);
        Assert.Equal(expected, new[] { App.UserItem.hint, App.UserItem.undo, App.UserItem.shuffle, App.UserItem.star });
        Assert.True(App.UserOption.hasNoAdsItem);
    }

    [Fact]
    public void ShopOfflineShowsTablePricesAndRefusesToBuy()
    {
        Start();
        // The network goes off before the shop opens. The buy is refused with checkinternet, yet
        // the hint row still lists its two prices.
        GameRun.Do("net off");
        Open("ItemShop");

        Tap(Items + "/Grid/Hint/Button2");
        Assert.Contains(Says("checkinternet"), Text);
        string prices = GameRun.Do($"tree \"{Items}/Grid/Hint\"");
        Assert.Contains("price \"$0.99\"", prices);
        Assert.Contains("price \"$3.99\"", prices);
    }

    [Fact]
    public void ReceiptKeptAfterPayCompleteFailsIsReplayedAtNextStart()
    {
        Start();
        StandInStore.AnswerPaidForTests(true);
        Open("ItemShop");
        Tap(Items + "/Grid/Hint/Button1");
        // Raw commands rather than Ok, so the network is already off before the game gets the
        // one-second wait that follows the confirmation.
        GameRun.Do("click \"UI Root/ui_popup_common/btn_ok\"", "net off", "wait 1");

        for (int retry = 0; retry < 3; retry++)
        {
            Assert.Contains(Says("will_retry"), Text);
            Ok();
        }
        Assert.Contains(Says("iab_fail_info"), Text);
        Ok();
        // The receipt stays in EncryptedPlayerPrefs under the kind's name while no hint is
        // granted. The next start with the network on grants it and removes the key.
        Assert.True(EncryptedPlayerPrefs.HasKey("HINT5"));
        Assert.Equal(0, App.UserItem.hint);

        GameRun.Do("net on");
        Start(data: GameRun.Data);
        Assert.Contains(Says("addhint", Count(PURCHASE_KIND.HINT5)), Text);
        Assert.Equal(Count(PURCHASE_KIND.HINT5), App.UserItem.hint);
        Assert.False(EncryptedPlayerPrefs.HasKey("HINT5"));
    }

    [Fact]
    public void AdSkipAndLimitedPackageAreOwnedOnceAndGreyTheirButtons()
    {
        Start();
        StandInStore.AnswerPaidForTests(true);
        Open("ItemShop");

        // The ad-skip message takes one argument, given as 0. The buy sets both ad flags and turns
        // the row's price label into the purchasecomplete text.
        Assert.Contains(Says("adskippurchase", 0), Buy(Items + "/Grid/VideoSkip/Button1"));
        Ok();
        Assert.True(App.UserOption.hasAdsSkip && App.UserOption.hasNoAdsItem);
        Assert.Contains("price \"" + Says("purchasecomplete"), GameRun.Do($"tree \"{Items}/Grid/VideoSkip\""));

        Tap(Items + "/ShopLimited/Button1");
        Assert.Equal("ui_popup_package", GameRun.Popup);
        int n = Count(PURCHASE_KIND.SPECIAL);
        Assert.Contains(Says("limited01purchase", n), Buy(Package + "/Bg/PackageDetail/DetailObj/Btn"));
        Ok();
        // The package grants n of each item, n being the SPECIAL count, plus card 12.
        Assert.Equal(new[] { n, n, n }, new[] { App.UserItem.hint, App.UserItem.undo, App.UserItem.shuffle });
        Assert.True(App.IsOwnCard(12));

        // Owned already: the greyed buy button takes no tap and nothing more is given.
        Assert.Contains("tap reached nothing", GameRun.Do($"click \"{Package}/Bg/PackageDetail/DetailObj/Btn\"", "wait 1"));
        Assert.Equal("ui_popup_package", GameRun.Popup);
        Assert.Equal(n, App.UserItem.hint);
        Start(data: GameRun.Data);
        Assert.True(App.IsOwnCard(12) && App.UserOption.hasAdsSkip);
        Assert.Equal(n, App.UserItem.hint);
    }

    [Fact]
    public void CardDeckShopBuysWithStarsRefusesShortfallAndEquipsOwnedDecks()
    {
        // Seeded with exactly 50 stars more than deck 3 costs, so buying it leaves 50.
        Start(app => app.UserItem.star = Data.GetCardDeckData(3).cost + 50);
        int cookie = Data.GetCardDeckData(3).cost, gold = Data.GetCardDeckData(11).cost;
        Open("CardDeckShop");
        string list = GameRun.Do($"tree \"{Grid}#3\"");
        Assert.Contains("Title \"" + Data.GetCardName(3) + "\"", list);
        Assert.Contains($"Label \"{cookie}\"", list);

        Tap(Grid + "#3/Btn");
        Assert.Contains(Says("cardpurchase", cookie, Data.GetCardName(3)), Text);
        Ok();
        Assert.Equal(50, App.UserItem.star);
        Assert.True(App.IsOwnCard(3));

        // Row #10 is checked against deck 11's cost. With 50 stars left, the message names gold −
        // 50 as the shortfall, and deck 11 stays unowned.
        Tap(Grid + "#10/Btn");
        Assert.Contains(Says("starnotenough", gold - 50), Text);
        Ok();
        Assert.False(App.IsOwnCard(11));

        // Taps on owned decks equip rather than buy. #1 selects deck 1, then #3 selects the deck
        // just bought, which the restart and the first game's card fronts confirm.
        Tap(Grid + "#1/Btn");
        Assert.Equal(1, App.UserItem.currentCardDeck);
        Tap(Grid + "#3/Btn");
        Start(data: GameRun.Data);
        Assert.Equal(new[] { 50, 3 }, new[] { App.UserItem.star, App.UserItem.currentCardDeck });
        Assert.True(App.IsOwnCard(3));
        GameRun.Do("click \"UI Root/IngameUI/TouchToStart\"", "wait 3");
        Assert.Contains("Front [3_front]", GameRun.Do("tree \"UI Root/CardParent/CardManager\""));
    }

    [Fact]
    public void DetailViewStepsThroughDecksAndFlipsACard()
    {
        Start();
        Open("ItemShop");
        Tap(Shop + "/Bg/CardBtnObj/CardBtn"); // the deck rows are built while their tab is hidden
        string detail = Shop + "/Bg/CardDeckShop/DetailObj";

        // Tapping a card row opens the detail view on that deck. Right and Left step to the next
        // and previous deck, and each step refreshes the description and price.
        Tap(Grid + "#3/Card");
        Assert.Contains("Content \"" + Data.GetCardDesc(3) + "\"", GameRun.Do($"tree \"{detail}\""));
        Tap(detail + "/Right");
        Assert.Contains("Content \"" + Data.GetCardDesc(4) + "\"", GameRun.Do($"tree \"{detail}\""));
        Assert.Contains($"Label \"{Data.GetCardDeckData(4).cost}\"", GameRun.Do($"tree \"{detail}/DetailBtnUiPanel\""));

        // Tapping a card in the detail scroll view flips it; its Card_F sprite then shows.
        GameRun.Do($"click \"{detail}/DetailScrollView/DetailCard(Clone)#4\"", "wait 1");
        Assert.Contains("Card_F [dog_B]", GameRun.Do($"tree \"{detail}/DetailScrollView/DetailCard(Clone)#4\""));
        Tap(detail + "/Left");
        Assert.Contains("Content \"" + Data.GetCardDesc(3) + "\"", GameRun.Do($"tree \"{detail}\""));
    }
}
